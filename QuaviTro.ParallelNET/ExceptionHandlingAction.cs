/*
 * Choices for how exceptions raised by the work are handled.
 */
namespace QuaviTro.ParallelNET
{
    public enum ExceptionHandlingAction
    {
        DefaultBehaviour,
        CallEventHandler,
        CallEventHandlerAndLeakException
    }
}
