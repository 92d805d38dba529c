using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace UiElements
{
    /// <summary>
    /// A window that shows a local HTML page (the help) as plain text: the title in the caption,
    /// block tags as line breaks, other tags dropped.
    /// </summary>
    public class HtmlDisplay : Form
    {
        readonly RichTextBox page = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, Name = "page" };

        public HtmlDisplay()
        {
            Text = "Help";
            Width = 800;
            Height = 600;
            Controls.Add(page);
        }

        public void NavigateTo(string path)
        {
            if (path.StartsWith("file:///"))
            {
                path = new Uri(path).LocalPath;
            }
            if (!File.Exists(path))
            {
                page.Text = "Cannot find the page:\n" + path;
                return;
            }
            string html = File.ReadAllText(path);
            Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (title.Success)
            {
                Text = WebUtility.HtmlDecode(title.Groups[1].Value.Trim());
            }
            string body = Regex.Replace(html, @"<(head|script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            body = Regex.Replace(body, @"\s+", " ");
            body = Regex.Replace(body, @"<(br|/p|/h\d|/li|/tr|/div|/title)[^>]*>", "\n", RegexOptions.IgnoreCase);
            body = Regex.Replace(body, @"<[^>]*>", string.Empty);
            page.Text = WebUtility.HtmlDecode(Regex.Replace(body, @"\n\s+", "\n")).Trim();
        }
    }
}
