/*
 * Defines the in-memory model of an exam paper: an ExamPaper made of header texts, on/off flags
 * for page parts, and an ordered list of QuestionGroup objects, each holding ordered Question
 * objects. Every header text and flag setter raises the PropertyChange event before storing a new
 * value, and the Related and PageStruct attributes pair each flag with the event name of the text
 * it controls. AddQuestion and RemoveQuestion keep the 1-based Sort numbers of groups and
 * questions in step as items come and go. ToHTML renders the whole paper by passing it as the
 * model to a Razor template that TemplateManager looks up by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using RazorEngine;
using RazorEngine.Text;
using Spire.Doc.Collections;
using RazorEngine.Templating;
using Spire.Doc.Formatting;

namespace MELLETRA.Utility.Office
{
    #region 试卷类
    /// <summary>
    /// Root of the paper model; it is marked Serializable so a whole paper, with its groups and
    /// questions, can be binary-serialized, while event subscribers stay out of the stream.
    /// </summary>
    [Serializable]
    public class ExamPaper : IDisposable
    {
        #region 属性
        #region 试卷属性
        /// <summary>
        /// The default header texts are placeholder wording that a caller is expected to overwrite.
        /// </summary>
        string _MainTitle = "xxxx年度xx学校xx考试";



        /// <summary>
        /// The name in Related is the one MainTitleUsed passes in its change event, and
        /// MainTitleUsed's Related points back to "MainTitle", so each text and its flag name each
        /// other.
        /// </summary>
        [Related("ShowMainTitle")]
        public string MainTitle
        {
            get { return _MainTitle; }
            // Every setter in this class follows one pattern: compare, raise PropertyChange with
            // the new and old values, then store; handlers run while the field still holds the old
            // value. Assigning null throws a NullReferenceException because Equals is called on
            // the incoming value.
            set
            {
                // An unchanged value raises no event but is still stored again, which has no
                // effect.
                if(!value.Equals(_MainTitle))
                    if(PropertyChange!=null)
                    PropertyChange(this,new PropertyChangedArgs("MainTitle",value,this._MainTitle));
                _MainTitle = value;    
            }

        }
        string _SubTitle = "语文试卷";


        [Related("ShowSubTitle")]
        public string SubTitle
        {
            get { return _SubTitle; }
            set
            {
                if(!value.Equals(_SubTitle))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("SubTitle", value, this._SubTitle));
                _SubTitle = value; 
            }

        }
        string _SecurityMark = "绝密★启用前";

  
        [Related("ShowSecretMark")]
        public string SecurityMark
        {
            get { return _SecurityMark; }
            set {

                // The event name used here is "SecretMark", not the property name; it matches the
                // Related member on SecurityMarkUsed and the ShowSecretMark pairing on this
                // property.
                if (!value.Equals(_SecurityMark))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("SecretMark", value, this._SecurityMark));
                _SecurityMark = value;
            }

        }
        string _ExamInfo = "考试范围：xxx；考试时间：100分钟；命题人：xxx";

         [Related("ExamInfoUsed")]
        public string ExamInfo
        {
            get { return _ExamInfo; }
            set 
            {
                if (!value.Equals(_ExamInfo))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ExamInfo", value, this._ExamInfo));
                _ExamInfo = value;
            }

        }
        string _ExamineeInfo = "学校：___________姓名：___________班级：___________考号：___________";

         [Related("ExamineeInfoUsed")]
        public string ExamineeInfo
        {
            get { return _ExamineeInfo; }
            set 
            {
                if(!value.Equals(_ExamineeInfo))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ExamineeInfo", value, this._ExamineeInfo));
                _ExamineeInfo = value; 
            }

        }
        /// <summary>
        /// The default text separates its two items with a literal &lt;br /&gt; tag inside the
        /// string.
        /// </summary>
        string _Attentions = "1、答题前填写好自己的姓名、班级、考号等信息 <br />2、请将答案正确填写在答题卡上";

         [Related("AttentionsUsed")]
        public string Attentions
        {
            get { return _Attentions; }
            set { 
                // Raises "Attention" rather than "Attentions", which is the name AttentionsUsed's
                // Related attribute refers to.
                if(!value.Equals(_Attentions))
                    if (PropertyChange != null)
                    PropertyChange(this, new PropertyChangedArgs("Attention", value, this._Attentions));
                _Attentions = value; 
            }

        }
        /// <summary>
        /// Groups in paper order; the setter swaps the whole list without raising PropertyChange,
        /// and both indexer and counters read whatever list is current.
        /// </summary>
        List<QuestionGroup> _QuestionGroupList = new List<QuestionGroup>();
        public List<QuestionGroup> QuestionGroupList
        {
            get { return _QuestionGroupList; }
            set { _QuestionGroupList = value; }
        }
        /// <summary>
        /// Returns the first group whose QuerstionTypeID matches, or null when none does, since
        /// List.Find yields the default value on no match.
        /// </summary>
        public QuestionGroup this[string QuerstionTypeID]
        {
            get
            {
                return _QuestionGroupList.Find(a => a.QuerstionTypeID == QuerstionTypeID);
            }
        }

     



        /// <summary>
        /// Each flag below switches one page part on or off; all start as true.
        /// </summary>
        bool _MainTitleUsed = true;

        /// <summary>
        /// PageStruct takes a display label, a combination of PageStruct placement flags joined
        /// with |, and a number that runs 1 to 11 across the flags in declaration order.
        /// </summary>
        [PageStruct("主标题" ,PageStruct.Header|PageStruct.First|PageStruct.Later, 1), Related(RelatedMember = "MainTitle")]
        public bool MainTitleUsed
        {
            get { return _MainTitleUsed; }
            set {

                // Flag events use names such as "ShowMainTitle" that differ from the property
                // name; the text properties' Related attributes refer to these names.
                if (!value.Equals(_MainTitleUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ShowMainTitle", value, this._MainTitleUsed));
                _MainTitleUsed = value;
            }
        }
        bool _SubTitleUsed = true;
        [PageStruct("副标题", PageStruct.HeaderLeftBottom|PageStruct.First,2), Related(RelatedMember = "SubTitle")]
        public bool SubTitleUsed
        {
            get { return _SubTitleUsed; }
            set {

                if (!value.Equals(_SubTitleUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ShowSubTitle", value, this._SubTitleUsed));
                _SubTitleUsed = value; 
            }
        }
       
        bool _BindingLineUsed = true;
        /// <summary>
        /// This flag has no Related attribute, and its event is named "ShowSeparateLine".
        /// </summary>
        [PageStruct("装订线", PageStruct.Header|PageStruct.First,3)]
        public bool BindingLineUsed
        {
            get { return _BindingLineUsed; }
            set 
            {

                if (!value.Equals(_BindingLineUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ShowSeparateLine", value, this._BindingLineUsed));
                _BindingLineUsed = value; 
            }

        }
        bool _SecurityMarkUsed = true;
        [PageStruct("保密标记", PageStruct.Default, 4), Related(RelatedMember = "SecretMark")]
        public bool SecurityMarkUsed
        {
            get { return _SecurityMarkUsed; }
            set {

                if (!value.Equals(_SecurityMarkUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ShowSecretMark", value, this._SecurityMarkUsed));
                _SecurityMarkUsed = value;
            }

        }
        bool _ExamInfoUsed = true;
        [PageStruct("试卷信息栏", PageStruct.HeaderCenterBottom | PageStruct.First,5), Related(RelatedMember = "ExamInfo")]
        public bool ExamInfoUsed
        {
            get { return _ExamInfoUsed; }
            set {

                if (!value.Equals(_ExamInfoUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ExamInfoUsed", value, this._ExamInfoUsed));
                _ExamInfoUsed = value;
            }

        }
        bool _ExamineeInfoUsed = true;
        [PageStruct("考生输入栏", PageStruct.Header | PageStruct.First | PageStruct.MiddleLine, 6), Related(RelatedMember = "ExamineeInfo")]
        public bool ExamineeInfoUsed
        {
            get { return _ExamineeInfoUsed; }
            set {

                if (!value.Equals(_ExamineeInfoUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("ExamineeInfoUsed", value, this._ExamineeInfoUsed));
                _ExamineeInfoUsed = value; 
            }
        }
        bool _ScoreBarUsed = true;
        /// <summary>
        /// No Related attribute here, so no text property is paired with the score bar flag.
        /// </summary>
        [PageStruct("誊分栏", PageStruct.Header | PageStruct.First, 7)] 
        public bool ScoreBarUsed
        {
            get { return _ScoreBarUsed; }
            set { if(!value.Equals(_ScoreBarUsed))
                if(PropertyChange!=null)
                PropertyChange(this, new PropertyChangedArgs("ScoreBarUsed", value, this._ScoreBarUsed));
                _ScoreBarUsed = value;
            }
        }
        bool _AttentionsUsed = true;
        [PageStruct("注意事项", PageStruct.Header | PageStruct.First, 8), Related(RelatedMember = "Attention")] 
        public bool AttentionsUsed
        {
            get { return _AttentionsUsed; }
            set {

                if (!value.Equals(_AttentionsUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("AttentionsUsed", value, this._AttentionsUsed));
                _AttentionsUsed = value; 
            }
        }

        bool _BigScoreUsed = true;
        [PageStruct("大题评分区", PageStruct.Header | PageStruct.First | PageStruct.MiddleLine, 9)] 
        public bool BigScoreUsed
        {
            get { return _BigScoreUsed; }
            set
            {

                if (!value.Equals(_BigScoreUsed))
                    if (PropertyChange != null)
                        PropertyChange(this, new PropertyChangedArgs("BigScoreUsed", value, this._BigScoreUsed));
                _BigScoreUsed = value;
            }
        }
       
        bool _SectionUsed = true;
        [PageStruct("分卷标记", PageStruct.HeaderLeftBottom|PageStruct.First, 10)] 
        public bool SectionUsed
        {
            get { return _SectionUsed; }
            set {

                if (!value.Equals(_SectionUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("SectionUsed", value, this._SectionUsed));
                _SectionUsed = value; 
            }

        }


        bool _BigQuestionsUsed = true;
        [PageStruct("大题", PageStruct.Header | PageStruct.First|PageStruct.Later, 11)] 
        public bool BigQuestionsUsed
        {
            get { return _BigQuestionsUsed; }
            set {

                if (!value.Equals(_BigQuestionsUsed))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("BigQuestionsUsed", value, this._BigQuestionsUsed));
                _BigQuestionsUsed = value; 
            }

        }
        /// <summary>
        /// Not tied to any event; ToHTML overwrites it on every render so the template can tell
        /// viewing from export, and the value stays set afterwards.
        /// </summary>
        bool _ViewMode = true;

        public bool ViewMode
        {
            get { return _ViewMode; }
            set { _ViewMode = value; }
        }

        #endregion
        #region 分卷属性
        /// <summary>
        /// Section titles and descriptions raise events under their own property names.
        /// </summary>
        string _Section1Title = "第I卷(选择题)";
        public string Section1Title
        {
            get { return _Section1Title; }
            set
            {
                if(!value.Equals(_Section1Title))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("Section1Title", value, this._Section1Title));
                _Section1Title = value;
            }
        }
        string _Section1Description = "第I卷文字说明";
        public string Section1Description
        {
            get { return _Section1Description; }
            set { if(!value.Equals(_Section1Description))
                if(PropertyChange!=null)
                PropertyChange(this, new PropertyChangedArgs("Section1Description", value, this._Section1Description));
                _Section1Description = value;
            }
        }
        string _Section2Title = "第II卷(非选择题)";
        public string Section2Title
        {
            get { return _Section2Title; }
            set { if(!value.Equals(_Section2Title))
                if(PropertyChange!=null)
                PropertyChange(this, new PropertyChangedArgs("Section2Title", value, this._Section2Title));
                _Section2Title = value;
            }
        }
        string _Section2Description = "第II卷文字说明";
        public string Section2Description
        {
            get { return _Section2Description; }
            set
            {
                if(!value.Equals(_Section2Description))
                    if(PropertyChange!=null)
                    PropertyChange(this, new PropertyChangedArgs("Section2Description", value, this._Section2Description));
                _Section2Description = value;
            }
        }
        /// <summary>
        /// These auto-properties raise no events; ExamType is written by the public ToHTML, while
        /// Section1Parts and Section2Parts start as null and AddQuestion does not fill them.
        /// </summary>
        public string ExamType { get; set; }
        public List<QuestionGroup> Section1Parts { get; set; }
        public List<QuestionGroup> Section2Parts { get; set; }
        #endregion

        public int Point { get; set; }
        public int Price { get; set; }
        public string PageSize { get; set; }
        public int PageDirection { get; set; }
        public int PageColumn { get; set; }
        public string Password { get; set; }
        public string ExamID { get; set; }
        public string ExamStyle { get; set; }


        /// <summary>
        /// Counts questions across all groups on each read; a group whose Questions list was set to
        /// null would make this throw.
        /// </summary>
        public int QuestionCount
        {
            get
            {
                int result = 0;
                foreach(QuestionGroup group in QuestionGroupList)
                {
                    result += group.Questions.Count;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the truncated integer mean of question difficulties as a string, or an empty
        /// string when the sum is zero.
        /// </summary>
        public string AverageDifficulty
        {
            get
            {
                string result = "";
                int difficultSum = 0;
                foreach (QuestionGroup group in QuestionGroupList)
                {
                    foreach (Question question in group.Questions)
                    {
                        difficultSum += question.Difficulty;
                    }
                }
                // A positive sum implies at least one question, so QuestionCount cannot be zero in
                // the division; a paper whose questions all have difficulty 0 therefore yields ""
                // rather than "0".
                if (difficultSum > 0)
                {
                    // Integer division truncates: difficulties 3, 4 and 4 give 11 / 3 = 3,
                    // returned as "3".
                    result = (difficultSum / QuestionCount).ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Totals each group's own Score value; question scores are not added, so the result
        /// depends on callers keeping group scores set.
        /// </summary>
        public int Socre
        {
            get
            {
                int result = 0;
                foreach (QuestionGroup group in QuestionGroupList)
                {
                    result += group.Score;
                }
                return result;
            }
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Holds no unmanaged resources; Dispose only stops the finalizer from running, and the
        /// finalizer in turn just calls Dispose.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            
        }
        ~ExamPaper()
        {
            Dispose();
        }
        /// <summary>
        /// The field: target puts NonSerialized on the event's backing field, so subscribed
        /// handlers are not written out when the paper is serialized.
        /// </summary>
        [field: NonSerialized]
        public event OnPropertyChangeHandler PropertyChange;

        #endregion
        #region 导出类方法
        /// <summary>
        /// Defaults to "Default" and raises PaperStruct on change like the other texts.
        /// </summary>
        string _PaperStruct = "Default";
        public string PaperStruct
        {
            get { return _PaperStruct; }
            set
            {
                if (!value.Equals(_PaperStruct))
                    if (PropertyChange != null)
                        PropertyChange(this, new PropertyChangedArgs("PaperStruct", value, this._PaperStruct));
                _PaperStruct = value;
            }
        }
        /// <summary>
        /// Sets ViewMode first so the template sees the requested mode, then renders the named
        /// template's Content with this paper as the Razor model; an unknown template name or a
        /// template error surfaces as an exception to the caller.
        /// </summary>
        internal string ToHTML(string templateName, bool viewModel)
        {
            ViewMode = viewModel;
            try
            {
                return Razor.Parse(TemplateManager.Instance[templateName].Content, this);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// ExamType is stored on the paper before rendering so the template can read it; the
        /// current template is used with ViewMode forced to false.
        /// </summary>
        public string ToHTML(string ExamType = "Normal")
        {
            this.ExamType = ExamType;
            return ToHTML(TemplateManager.Instance.CurrentTemplateName,false);
        }
        #endregion
        #region 编辑类方法
        /// <summary>
        /// Groups questions by QuestionType; groupID and questionTypeName are used only when a new
        /// group has to be created and are ignored when a group for that type already exists.
        /// </summary>
        public void AddQuestion(Question question,string questionTypeName,string groupID)
        {
            // Matching is by QuestionType alone, so two different groupID values for the same type
            // still land in one group.
            QuestionGroup groupTemp = QuestionGroupList.Find(a => a.QuestionType == question.QuestionType);
            if (groupTemp == null)
            {
                // A new group gets the next group Sort after the existing ones and its first
                // question gets Sort 1; with two groups present the new group becomes 3.
                question.Sort = 1;
                QuestionGroup group = new QuestionGroup()
                {
                    QuerstionTypeID = groupID,
                    QuestionType = question.QuestionType,
                    Questions = new List<Question>(),
                    Sort = QuestionGroupList.Count + 1,
                    QuerstionTypeName = questionTypeName
                };
                group.Questions.Add (question);
                QuestionGroupList.Add(group);
            }
            else
            {
                // Appending numbers the question one past the current count, so a group with 3
                // questions gives the new one Sort 4; this assumes the existing Sorts run 1..n
                // without gaps, which RemoveQuestion maintains.
                question.Sort = groupTemp.Questions.Count + 1;
                groupTemp.Questions.Add(question);
            }
        }
        /// <summary>
        /// Returns true after removing the question and closing the gap in its group's numbering,
        /// or false when no group holds that QuestionID.
        /// </summary>
        public bool RemoveQuestion(string QuestionID)
        {
            QuestionGroup groupTemp = null;
            Question questionTemp = null;
            // Every group and question is scanned without stopping early, so when an ID occurs
            // more than once the last match found is the one removed.
            QuestionGroupList.ForEach(g => { g.Questions.ForEach(q => { if (q.QuestionID == QuestionID) { groupTemp = g; questionTemp = q;} }); });
            if(groupTemp!=null && questionTemp!=null)
            {
                groupTemp.Questions.Remove( questionTemp);
                // Later questions shift down by one: with Sorts 1, 2, 3, 4 and question 2 removed,
                // the former 3 and 4 become 2 and 3. A group left empty stays in the list and
                // group Sorts are not renumbered.
                groupTemp.Questions.FindAll(a => a.Sort > questionTemp.Sort).ForEach(a => a.Sort--);
                return true;
            }
            return false;
        }
        #endregion
    }
    #endregion
    #region 试题类
    /// <summary>
    /// A single item on the paper; apart from Sort, which ExamPaper's edit methods assign, all
    /// values are plain data set by callers.
    /// </summary>
    [Serializable]
    public class Question:IDisposable
    {

        /// <summary>
        /// 该试题在组内的位置
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 所在组内的位置--中文
        /// </summary>
        public string ChSort
        {
            // Computed on each read by passing Sort to Extend.ToChinese, so it follows any
            // renumbering at once.
            get { return Extend.ToChinese(Sort); }
        }
        /// <summary>
        /// 该题所得分数
        /// </summary>
        public int Score { get; set; }
        /// <summary>
        /// 题目文本
        /// </summary>
        public string Topic { get; set; }
        /// <summary>
        /// 答案文本
        /// </summary>
        public string Answer { get; set; }
        /// <summary>
        /// 备注--解析
        /// </summary>
        public string Analysis { get; set; }
        /// <summary>
        /// 试题ID
        /// </summary>
        public string QuestionID { get; set; }
        /// <summary>
        /// 题型ID
        /// </summary>
        public int QuestionType { get; set; }
        /// <summary>
        /// 难度数字
        /// </summary>
        public int Difficulty { get; set; }
        /// <summary>
        /// 难度ID
        /// </summary>
        public int DifficaltID { get; set; }
        /// <summary>
        /// 难度名字
        /// </summary>
        public string DifficaltName { get; set; }
        /// <summary>
        /// 能力点
        /// </summary>
        public string Ability { get; set; }
        /// <summary>
        /// 题目包含图片
        /// </summary>
        public string HasPictureTopic { get; set; }
        /// <summary>
        /// 答案包含图片
        /// </summary>
        public string HasPictureAnswer { get; set; }
        /// <summary>
        /// 解析中包含图片
        /// </summary>
        public string HasPictureAnalysis { get; set; }
        /// <summary>
        /// 章集合
        /// </summary>
        public List<string> Chapters { get; set; }
        /// <summary>
        /// 知识点集合
        /// </summary>
        public List<string> Knowledges { get; set; }
        /// <summary>
        /// 试题类型Id
        /// </summary>
        public int QuerstionTypeID { get; set; }
        /// <summary>
        /// 多线程回调
        /// </summary>
        public string callback { get; set; }
        /// <summary>
        /// 难度是否自动推断 1 是 0 否
        /// </summary>
      public string IsAutoInferred { get; set; }
        /// <summary>
        /// 子题ID集合
        /// </summary>
        public List<string> SubQuestions { get; set; }

        #region IDisposable 成员

        /// <summary>
        /// Same pattern as ExamPaper: nothing is released, only finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        ~Question()
        {
            Dispose();
        }
        #endregion
    }
    #endregion
    #region 试题组类
    /// <summary>
    /// One typed section of the paper; its Sort is set by AddQuestion when it is created, and it
    /// owns the ordered Questions list.
    /// </summary>
    [Serializable]
    public class QuestionGroup : IDisposable
    {

        /// <summary>
        /// 取得或设置 分组自身标识
        /// </summary>
        public string QuerstionTypeID { get; set; }
        /// <summary>
        /// 取得或设置 题型名称
        /// </summary>
        public string QuerstionTypeName { get; set; }
        /// <summary>
        /// 分组在试卷中的位置
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 分组在试卷中的位置--中文
        /// </summary>
        public string ChSort
        {
            get { return Extend.ToChinese(Sort); }
        }
        /// <summary>
        /// 试题组名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 试组说明
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 是否自动识别 1 是 0 否
        /// </summary>
        public string IsAutoInferred { get; set; }
        List<Question> _Questions = new List<Question>();
        /// <summary>
        /// This public field is the same storage ShowScoreGrid reads and writes, so changes through
        /// either are visible through both; it defaults to true.
        /// </summary>
        public bool _ShowScoreGrid = true;
        /// <summary>
        /// 本组所包含的所有试题
        /// </summary>
        public List<Question> Questions
        {
            get { return _Questions; }
            set { _Questions = value; }
        }
        public bool ShowScoreGrid
        {
            get { return _ShowScoreGrid; }
            set { _ShowScoreGrid = value; }
        }
        /// <summary>
        /// Finds the first question with the given QuestionID, or null when none matches.
        /// </summary>
        public Question this[string QuestionID]
        {
            get
            {
                return Questions.Find(a => a.QuestionID == QuestionID);
            }
        }
        /// <summary>
        /// Stored directly rather than computed from the questions, and it is what ExamPaper.Socre
        /// adds up.
        /// </summary>
        public int Score { get; set; }
        public int QuestionType { get; set; }
        #region IDisposable 成员
        public void Dispose()
        {
            GC.SuppressFinalize(this);

        }
        ~QuestionGroup()
        {
            Dispose();
        }
        #endregion
    }
    #endregion
    
}
