/*
 * Reads one word list per WordLevelMask value into _words once, when Instance is first used, each
 * line holding a word, a tab and its meaning. Annotate looks up each extracted word there; Pro
 * devices filter by the mask, while free devices track a set of distinct words per local day in
 * the settings and save it after each call. GetUsage reads that same saved set, so calling it
 * right after Annotate reports the count that call left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SubMask.Models;
using SubMask.Properties;
using SubMask.Utils;

namespace SubMask.Manager
{
    /// <summary>
    /// Turns recognised subtitle text into the annotated text AnnotationWindow shows. Free users
    /// get a daily number of distinct words, kept in the settings; Pro users get every word whose
    /// level is in the mask.
    /// </summary>
    public class AnnotationManager
    {
        // 单例
        public static AnnotationManager Instance => _instance.Value;

        // 单词 → 等级和释义
        private readonly Dictionary<string, (WordLevelMask Level, string Meaning)> _words = new();

        private AnnotationManager()
        {
            LoadWords();
        }

        // 加载词表：按等级顺序，单词的等级取第一个包含它的词表
        private void LoadWords()
        {
            // Values come in ascending order, JH to SAT, so a word in both the CET4 and CET6 lists
            // keeps CET4 and the CET4 meaning.
            foreach (var level in Enum.GetValues<WordLevelMask>())
            {
                foreach (var line in File.ReadLines(AppPaths.GetTxt(level + ".txt")))
                {
                    // Only the first tab splits, so later tabs stay in the meaning; a line without
                    // a tab is skipped.
                    var parts = line.Split('\t', 2);
                    if (parts.Length == 2)
                        _words.TryAdd(parts[0].Trim(), (level, parts[1].Trim()));
                }
            }
        }

        /// <summary>
        /// Returns the text, then one "word  meaning" line per annotated word.
        /// </summary>
        public string Annotate(string text, WordLevelMask mask)
        {
            var isPro = LicenseManager.Instance.IsPro();
            var used = LoadTodayWords();
            var limit = DailyLimit();
            var lines = new List<string> { text };

            foreach (var word in WordExtractor.ExtractEnglishWords(text.Split('\n')))
            {
                // Words in no list are skipped before the quota check, so they never use up the
                // free limit.
                if (!_words.TryGetValue(word, out var entry))
                    continue;

                // With a mask of CET4|CET6 (12) a CET6 word (8) passes; a mask of 0 annotates
                // nothing.
                if (isPro)
                {
                    // 专业版：只注释勾选等级的单词
                    if (!mask.HasFlag(entry.Level))
                        continue;
                }
                else if (!used.Contains(word))
                {
                    // 免费版：今日已注释的单词不重复计数，超出上限的新单词不注释
                    if (used.Count >= limit)
                        continue;
                    // With a limit of 2 and nothing used, abandon and experiment are added and
                    // believe is skipped; a word already in the set is annotated again without
                    // counting.
                    used.Add(word);
                }

                lines.Add($"{word}  {entry.Meaning}");
            }

            if (!isPro)
                SaveTodayWords(used);

            return string.Join("\n", lines);
        }

        // 用量提示
        public string GetUsage()
        {
            if (LicenseManager.Instance.IsPro())
                return "专业版";

            var used = LoadTodayWords().Count;
            var limit = DailyLimit();
            var usage = $"今日注释 {used}/{limit}";
            return used >= limit ? usage + "（已达上限，升级专业版可无限注释）" : usage;
        }

        // 免费版每日上限（不大于 0 则使用 AppConfig 值，同关于窗口）
        private static int DailyLimit()
        {
            var dailyLimit = Settings.Default.free_daily_words;
            return dailyLimit > 0 ? dailyLimit : AppConfig.FreeWordLimit;
        }

        private static string Today => DateTime.Today.ToString("yyyy-MM-dd");

        // 今日已注释的单词（日期不是今天则为空）
        private static HashSet<string> LoadTodayWords()
        {
            var words = Settings.Default.daily_words;
            if (Settings.Default.daily_words_date != Today || string.IsNullOrEmpty(words))
                return new();

            return new(words.Split(','));
        }

        private static void SaveTodayWords(HashSet<string> words)
        {
            Settings.Default.daily_words_date = Today;
            Settings.Default.daily_words = string.Join(",", words);
            Settings.Default.Save();
        }

        // 单例
        private static readonly Lazy<AnnotationManager> _instance = new(() => new AnnotationManager());
    }
}
