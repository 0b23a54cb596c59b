using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace SubMask.Service
{
    /// <summary>
    /// HTTP helper for the backend: the public properties of parameters (usually an anonymous
    /// object) become the query string or the form; the JSON answer is parsed into T. Failures
    /// throw, and callers catch them.
    /// </summary>
    public static class ApiClient
    {
        private static readonly HttpClient _client = new() { Timeout = TimeSpan.FromSeconds(15) };

        // 接口返回 camelCase JSON
        private static readonly JsonSerializerOptions _jsonOptions = new(JsonSerializerDefaults.Web);

        // GET 请求，参数拼接到 URL
        public static async Task<T> GetAsync<T>(string url, object parameters)
        {
            var query = string.Join("&", ToPairs(parameters).Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            if (query.Length > 0)
                url += "?" + query;

            using var response = await _client.GetAsync(url);
            return await ReadAsync<T>(response);
        }

        // POST 表单请求
        public static async Task<T> PostFormAsync<T>(string url, object parameters)
        {
            using var content = new FormUrlEncodedContent(ToPairs(parameters));
            using var response = await _client.PostAsync(url, content);
            return await ReadAsync<T>(response);
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>(_jsonOptions);
        }

        // 取出对象的公共属性作为参数（null 值跳过）
        private static List<KeyValuePair<string, string>> ToPairs(object parameters)
        {
            if (parameters == null)
                return new();

            return parameters.GetType().GetProperties()
                .Select(p => new KeyValuePair<string, string>(p.Name, p.GetValue(parameters)?.ToString()))
                .Where(p => p.Value != null)
                .ToList();
        }
    }
}
