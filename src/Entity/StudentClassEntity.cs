/*
 * Small data shapes for results and lookups: a generic success, message and payload wrapper, two
 * ID-and-name pairs, and a joined class record.
 */
namespace MELLETRA.Entity
{
    /// <summary>
    /// 简单的基类封装
    /// </summary>
    public class BaseEntity<T>
    {
        public bool IsSuccess { get; set; }
        public string OutputMessage { get; set; }
        public T Data { get; set; }
    }

    public class IDSValueEntity
    {
        /// <summary>
        /// ID is a string here but an int in IDValueEntity; both classes make their members virtual
        /// so subclasses can override them.
        /// </summary>
        public virtual string ID { get; set; }
        public virtual string FullName { get; set; }
    }

    public class IDValueEntity
    {
        public virtual int ID { get; set; }
        public virtual string Name { get; set; }
    }
    /// <summary>
    /// 加入的班级信息
    /// </summary>
    public class JoinClassInfo
    {
        public string ID { get; set; }
        public string LearningStageName { get; set; }
        public string YearNumber { get; set; }
        public string ClassName { get; set; }
        public string Audited { get; set; }
    }
}
