namespace QuaviTro.WebBandit.Models.Models
{
    /// <summary>
    /// Marks the classes that hold the program's data: the project, its settings and the results of a run.
    /// </summary>
    public interface IModel
    {
    }
}
