/*
 * Tests the exam-paper model. Questions added under a group key are grouped, numbered, rendered
 * through a template into HTML, removed with renumbering and totalled, and each setting raises a
 * change event. It also checks the integer extensions that spell numbers in Chinese and in Roman
 * numerals. Paper builds every test paper from question IDs whose first digit selects the question
 * type, the group title and the group key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELLETRA.Utility.Office;
using Xunit;

namespace MELLETRA.Tests
{
    public class ExamModelTests
    {
        // 题目 ID 的首位是题型，如 "1a"
        private static ExamPaper Paper(params string[] ids)
        {
            ExamPaper paper = new ExamPaper();
            foreach (string id in ids)
            {
                // A digit character minus '0' is its value: "2b" gives type 2, so the question
                // goes to group "g2" under 填空题.
                int type = id[0] - '0';
                paper.AddQuestion(new Question { QuestionType = type, QuestionID = id, Topic = "题" + id, Answer = "答" + id, Analysis = "析" + id },
                    type == 1 ? "选择题" : "填空题", "g" + type);
            }
            return paper;
        }

        // 分组、编号，模板按中文大题号渲染；查看模式才有答案和解析
        [Fact]
        public void ToHTMLRendersGroupsWithChineseNumbersThroughTheTemplate()
        {
            // Questions 1a and 1c share group g1, and 2b goes to g2, so g1 renders first with two
            // numbered questions.
            ExamPaper paper = Paper("1a", "2b", "1c");
            paper.MainTitle = "期末<考试>";
            // The paper's default structure names a template that exists.
            Assert.NotNull(TemplateManager.Instance[paper.PaperStruct]);

            string html = paper.ToHTML("Exam");

            Assert.Equal("Exam", paper.ExamType);
            // The title is HTML-encoded, so < and > come out as entities.
            Assert.Contains("<h1>期末&lt;考试&gt;</h1>", html);
            Assert.Contains("绝密★启用前", html);
            Assert.Contains("信息 <br />2、请将答案", html);
            // IndexOf gives -1 for a missing marker. The first marker must be found, and any later
            // -1 would break the ascending check, so all five are present and in this order.
            int[] at = new[] { "一、选择题", "1. 题1a", "2. 题1c", "二、填空题", "1. 题2b" }.Select(t => html.IndexOf(t)).ToArray();
            Assert.True(at[0] > 0);
            Assert.Equal(at.OrderBy(i => i), at);
            // Rendering outside view mode leaves the answers out.
            Assert.DoesNotContain("【答案】", html);

            paper.SecurityMarkUsed = false;
            paper.BigQuestionsUsed = false;
            // With the security mark and the big-question headings turned off, both disappear,
            // while view mode adds answers and analyses.
            string view = paper.ToHTML(paper.PaperStruct, true);
            Assert.Contains("【答案】答1a", view);
            Assert.Contains("【解析】析2b", view);
            Assert.DoesNotContain("绝密", view);
            Assert.DoesNotContain("一、选择题", view);
            // rendering leaves the program's own settings readable
            Assert.NotNull(MELLETRA.Utility.ConfigHelper.GetAppConfig("S_KEY"));
        }

        [Fact]
        public void UnknownTemplateIsNullAndCannotRender()
        {
            // An unknown template name gives null from the lookup.
            Assert.Null(TemplateManager.Instance["NoSuchTemplate"]);
            Assert.Throws<NullReferenceException>(() => Paper("1a").ToHTML("NoSuchTemplate", false));
        }

        [Fact]
        public void AddAndRemoveKeepNumberingContiguous()
        {
            // g1 gets 1a, 1b, 1c and 1d, numbered 1 to 4, and g2 gets only 2x; groups are numbered
            // in order of first appearance.
            ExamPaper paper = Paper("1a", "1b", "2x", "1c", "1d");
            QuestionGroup group = paper["g1"];
            Assert.Equal(new[] { 1, 2 }, paper.QuestionGroupList.Select(g => g.Sort));
            Assert.Equal(new[] { 1, 2, 3, 4 }, group.Questions.Select(q => q.Sort));

            Assert.True(paper.RemoveQuestion("1b"));
            // Removing 1b shifts the later questions down, so the numbers stay 1 to 3 without a
            // gap.
            Assert.Equal(new[] { "1a:1", "1c:2", "1d:3" }, group.Questions.Select(q => q.QuestionID + ":" + q.Sort));
            Assert.Equal(3, group["1d"].Sort);
            Assert.Null(group["1b"]);

            // A second removal of the same ID finds nothing and returns false.
            Assert.False(paper.RemoveQuestion("1b"));
            Assert.True(paper.RemoveQuestion("2x"));
            // Removing a group's last question leaves the group in place, empty, instead of
            // dropping it.
            Assert.Empty(paper["g2"].Questions);
            paper.AddQuestion(new Question { QuestionType = 3, QuestionID = "y" }, "解答题", "g3");
            // The new group is numbered after the existing two; the empty g2 still counts.
            Assert.Equal(3, paper["g3"].Sort);
            Assert.Null(paper["g9"]);
            // The four questions counted are 1a, 1c, 1d and y.
            Assert.Equal(4, paper.QuestionCount);
        }

        [Fact]
        public void TotalsSumDifficultiesAndGroupScores()
        {
            ExamPaper paper = Paper("1a", "2b");
            // With no difficulties set, the average is an empty string.
            Assert.Equal("", paper.AverageDifficulty);
            paper.QuestionGroupList[0].Questions[0].Difficulty = 2;
            paper.QuestionGroupList[1].Questions[0].Difficulty = 5;
            paper.QuestionGroupList[0].Score = 30;
            paper.QuestionGroupList[1].Score = 12;

            // The average of 2 and 5 is 3.5, shown as "3", so the fraction is dropped.
            Assert.Equal("3", paper.AverageDifficulty);
            // Socre sums the group scores, 30 + 12; a paper with no groups gives 0.
            Assert.Equal(42, paper.Socre);
            Assert.Equal(0, new ExamPaper().Socre);
        }

        // 每个通知属性：值变了才发事件，事件带新旧值
        [Theory]
        [InlineData("MainTitle", "MainTitle", "t")]
        [InlineData("SubTitle", "SubTitle", "t")]
        [InlineData("SecurityMark", "SecretMark", "t")]
        [InlineData("ExamInfo", "ExamInfo", "t")]
        [InlineData("ExamineeInfo", "ExamineeInfo", "t")]
        [InlineData("Attentions", "Attention", "t")]
        [InlineData("Section1Title", "Section1Title", "t")]
        [InlineData("Section1Description", "Section1Description", "t")]
        [InlineData("Section2Title", "Section2Title", "t")]
        [InlineData("Section2Description", "Section2Description", "t")]
        [InlineData("PaperStruct", "PaperStruct", "t")]
        [InlineData("MainTitleUsed", "ShowMainTitle", false)]
        [InlineData("SubTitleUsed", "ShowSubTitle", false)]
        [InlineData("BindingLineUsed", "ShowSeparateLine", false)]
        [InlineData("SecurityMarkUsed", "ShowSecretMark", false)]
        [InlineData("ExamInfoUsed", "ExamInfoUsed", false)]
        [InlineData("ExamineeInfoUsed", "ExamineeInfoUsed", false)]
        [InlineData("ScoreBarUsed", "ScoreBarUsed", false)]
        [InlineData("AttentionsUsed", "AttentionsUsed", false)]
        [InlineData("BigScoreUsed", "BigScoreUsed", false)]
        [InlineData("SectionUsed", "SectionUsed", false)]
        [InlineData("BigQuestionsUsed", "BigQuestionsUsed", false)]
        public void SettersRaiseOneChangeEventWithNewAndOldValue(string property, string eventName, object value)
        {
            ExamPaper paper = new ExamPaper();
            System.Reflection.PropertyInfo info = typeof(ExamPaper).GetProperty(property);
            // Read before subscribing, so it is the default value that the event's OldValue must
            // carry.
            object old = info.GetValue(paper);
            List<PropertyChangedArgs> events = new List<PropertyChangedArgs>();
            // Inside the handler the property still reads the old value, so the event fires before
            // the new value is stored.
            paper.PropertyChange += (sender, e) => { Assert.Same(paper, sender); Assert.Equal(old, info.GetValue(paper)); events.Add(e); };

            info.SetValue(paper, value);
            // Setting the same value again must raise nothing, which leaves a single event.
            info.SetValue(paper, value);

            PropertyChangedArgs only = Assert.Single(events);
            // Several event names differ from their property names; SecurityMark, for example,
            // raises SecretMark.
            Assert.Equal(new[] { eventName, value, old }, new[] { only.PropertyName, only.NewValue, only.OldValue });
            Assert.Equal(value, info.GetValue(paper));
        }

        [Fact]
        public void NullTextIsRejected()
        {
            Assert.Throws<NullReferenceException>(() => new ExamPaper().MainTitle = null);
        }

        [Theory]
        [InlineData(0, "零")]
        [InlineData(10, "十")]
        [InlineData(15, "十五")]
        [InlineData(105, "一百零五")]
        [InlineData(300, "三百")]
        [InlineData(1234, "一千二百三十四")]
        [InlineData(20000, "二万")]
        [InlineData(100000, "十万")]
        [InlineData(123456, "十二万三千四百五十六")]
        [InlineData(12345678, "一千二百三十四万五千六百七十八")]
        [InlineData(-5, "零十五")]
        public void ToChineseFollowsTheDigitCount(int number, string expected)
        {
            // In these cases 105 keeps a 零 for the missing tens, 300 drops its trailing zeros, 10
            // to 19 drop the leading 一, and numbers above 9999 split into a part before 万 and a
            // remainder.
            Assert.Equal(expected, number.ToChinese());
        }

        [Theory]
        [InlineData(0, "")]
        [InlineData(-3, "")]
        [InlineData(4, "IV")]
        [InlineData(40, "XL")]
        [InlineData(1994, "MCMXCIV")]
        [InlineData(3999, "MMMCMXCIX")]
        public void ToLoumaIsGreedyRoman(int number, string expected)
        {
            // Each step takes the largest numeral that fits, subtractive pairs included, so 1994
            // is M, CM, XC, IV; zero and negative numbers give an empty string.
            Assert.Equal(expected, number.ToLouma());
        }
    }
}
