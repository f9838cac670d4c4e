/*
 * Carries two independent flags, both false until set.
 */
namespace MELLETRA.Entity
{
    /// <summary>
    /// 是否有新布置的作业、新批改的作业
    /// </summary>
    public class NewTaskEntity
    {
        public bool NewAssignment { get; set; }
        public bool NewCorrect { get; set; }
    }
}
