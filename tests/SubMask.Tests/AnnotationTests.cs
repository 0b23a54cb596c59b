/*
 * Checks AnnotationManager's free mode on one English line, starting each test from default
 * settings, so no licence is stored and the limit falls back to AppConfig.FreeWordLimit.
 */
using SubMask.Manager;
using SubMask.Models;
using SubMask.Properties;
using Xunit;

namespace SubMask.Tests
{
    public class AnnotationTests
    {
        private const string Line = "I will abandon the experiment, believe me";

        public AnnotationTests()
        {
            Settings.Default.Reset();
        }

        [Fact]
        public void TheLineIsShownWithTheMeaningsOfItsWords()
        {
            // 免费版不按等级过滤
            var result = AnnotationManager.Instance.Annotate(Line, WordLevelMask.JH);

            Assert.Equal([Line, "abandon  放弃；抛弃", "experiment  实验", "believe  相信"], result.Split('\n'));
            // 3/50 expects AppConfig.FreeWordLimit to be 50, since Reset leaves free_daily_words
            // at 0.
            Assert.Equal("今日注释 3/50", AnnotationManager.Instance.GetUsage());
        }

        [Fact]
        public void TheDailyLimitCountsDistinctWordsAndSurvivesARestart()
        {
            // 昨天的单词不计入今天
            Settings.Default.free_daily_words = 2;
            Settings.Default.daily_words_date = "2000-01-01";
            Settings.Default.daily_words = "happy,school";
            Settings.Default.Save();
            var annotation = AnnotationManager.Instance;

            var result = annotation.Annotate(Line, WordLevelMask.JH);
            // With a limit of 2, abandon and experiment use the quota and believe is dropped; the
            // old date keeps happy and school from counting.
            Assert.Equal([Line, "abandon  放弃；抛弃", "experiment  实验"], result.Split('\n'));
            Assert.StartsWith("今日注释 2/2（", annotation.GetUsage());

            // 重启：设置重新加载
            Settings.Default.Reload();
            Assert.Equal(["abandon again", "abandon  放弃；抛弃"], annotation.Annotate("abandon again", WordLevelMask.JH).Split('\n'));
            // happy is new and the quota is full, so the text comes back with no annotation line.
            Assert.Equal("happy family", annotation.Annotate("happy family", WordLevelMask.JH));
            Assert.StartsWith("今日注释 2/2（", annotation.GetUsage());
        }
    }
}
