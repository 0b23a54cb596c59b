/*
 * Extracts distinct lowercase English words of four or more ASCII letters from OCR text lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SubMask.Utils
{
    public static class WordExtractor
    {
        /// <summary>
        /// 从 OCR 文本行中提取英文单词
        /// </summary>
        /// <param name="lines">OCR 行内容列表</param>
        /// <returns>英文单词集合（小写）</returns>
        public static List<string> ExtractEnglishWords(IEnumerable<string> lines)
        {
            if (lines == null)
                return new List<string>();

            // The HashSet removes duplicates, so the order of the returned list is not defined;
            // null input returns an empty list.
            var result = new HashSet<string>();

            // 匹配英文单词
            var regex = new Regex(@"[A-Za-z]+", RegexOptions.Compiled);

            foreach (var line in lines)
            {
                if (string.IsNullOrWhiteSpace(line))
                    continue;

                // 转换小写
                var text = line.ToLowerInvariant();

                var matches = regex.Matches(text);

                foreach (Match match in matches)
                {
                    var word = match.Value;

                    // Any non-letter character splits a word. For example, "Don't STOP" yields
                    // don, t and stop, and only stop (four letters) is kept.
                    if (word.Length > 3)
                    {
                        result.Add(word);
                    }
                }
            }

            return result.ToList();
        }
    }
}
