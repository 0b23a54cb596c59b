/*
 * Start and Stop share _cts: Start creates it and runs RunLoop with its token on the thread pool,
 * and Stop cancels and clears it, so a later Start begins a new loop. Each pass copies the screen
 * area into a bitmap, encodes it as PNG in memory and hands the bytes to a Tesseract engine made
 * on first use and then reused, while _lastText persists across passes and restarts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SubMask.Utils;
using Tesseract;

namespace SubMask.Manager
{
    /// <summary>
    /// While started, about once a second copies CaptureRect (screen pixels) off the screen, reads
    /// it with one Tesseract engine and raises OnTextRecognized, off the UI thread, when the
    /// trimmed text is not empty and differs from the last.
    /// </summary>
    public class OCRManager
    {
        // 识别区域（屏幕物理坐标）
        public Rectangle CaptureRect { get; set; }

        // 识别到新文本
        public event Action<string> OnTextRecognized;

        private readonly object _lock = new();
        private CancellationTokenSource _cts;
        private TesseractEngine _engine;
        private string _lastText;

        // 开始识别（重复调用只运行一个循环）
        public void Start()
        {
            if (_cts != null)
                return;

            _cts = new();
            var token = _cts.Token;
            _ = Task.Run(() => RunLoop(token));
        }

        // 停止识别
        public void Stop()
        {
            _cts?.Cancel();
            _cts = null;
        }

        private async Task RunLoop(CancellationToken token)
        {
            // Cancellation is checked only here, so after Stop a loop still finishes its current
            // pass and up to one second of waiting.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var text = Recognize();
                    if (!string.IsNullOrEmpty(text) && text != _lastText)
                    {
                        _lastText = text;
                        OnTextRecognized?.Invoke(text);
                    }
                }
                catch (Exception ex)
                {
                    // A failing pass, such as one with an empty CaptureRect where the Bitmap
                    // constructor throws, is logged and the next pass still runs.
                    Console.WriteLine(ex);
                }

                await Task.Delay(1000);
            }
        }

        // 截取区域并识别
        private string Recognize()
        {
            // Rectangle is a struct, so this copy keeps the pass on one area even if CaptureRect
            // changes meanwhile.
            var rect = CaptureRect;
            using var bitmap = new Bitmap(rect.Width, rect.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(rect.Location, Point.Empty, rect.Size);
            }

            using var stream = new MemoryStream();
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);

            // 同一时间只让一个识别使用引擎
            lock (_lock)
            {
                _engine ??= new TesseractEngine(AppPaths.Tessdata, "eng", EngineMode.Default);
                using var pix = Pix.LoadFromMemory(stream.ToArray());
                using var page = _engine.Process(pix);
                return page.GetText()?.Trim();
            }
        }
    }
}
