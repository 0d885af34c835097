/*
 * Pairs a task with the token that lets it run; the pipeline skips a null token and disposes it
 * after execution.
 */
namespace QuaviTro.Pipeline
{
    internal class InternalPipelineTask
    {
        public IPipelineTask Task { get; private set; }
        public Token Token { get; private set; }

        public InternalPipelineTask(IPipelineTask task, Token token)
        {
            Task = task;
            Token = token;
        }
    }
}
