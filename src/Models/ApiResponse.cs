/*
 * Code comes from the JSON body; callers test it after a successful HTTP status.
 */
namespace SubMask.Models
{
    // 接口统一返回结构，Code 为 200 表示成功
    public class ApiResponse<T>
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public T Data { get; set; }
    }
}
