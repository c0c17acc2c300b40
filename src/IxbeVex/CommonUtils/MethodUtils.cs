/*
 * Helpers for an account flow: CreateRandomCode makes a code, CreateValidateGraphic draws a code
 * as a JPEG image, and Sends mails a code through SMTP. The first two share one static Random.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Mail;

namespace CommonUtils
{
    /// <summary>
    /// 公共方法：随机码、验证码图片、发送邮件
    /// </summary>
    public class MethodUtils
    {
        private static readonly Random random = new Random();
        /// <summary>
        /// 55 characters; the letters I, O, i, l, o and the digits 0 and 1 are left out.
        /// </summary>
        private const string Chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz23456789";

        /// <summary>
        /// 生成指定长度的随机字母数字码
        /// </summary>
        public string CreateRandomCode(int length)
        {
            // A length of 0 gives an empty string; a negative length throws when the array is
            // created.
            char[] code = new char[length];
            // The Random is static and shared by every instance, and Random is not thread-safe, so
            // calls here take turns on it.
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    code[i] = Chars[random.Next(Chars.Length)];
                }
            }
            return new string(code);
        }

        /// <summary>
        /// 把验证码画成JPEG图片
        /// </summary>
        public byte[] CreateValidateGraphic(string code)
        {
            // Width grows by 18 pixels per character plus a 10 pixel margin: a 4-character code
            // gives an 82 by 30 image.
            using (Bitmap image = new Bitmap(code.Length * 18 + 10, 30))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold))
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(Color.White);
                for (int i = 0; i < 10; i++)
                {
                    g.DrawLine(Pens.Silver, random.Next(image.Width), random.Next(image.Height), random.Next(image.Width), random.Next(image.Height));
                }
                g.DrawString(code, font, Brushes.DarkBlue, 4, 2);
                image.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// 把激活码发送到邮箱，SMTP服务器取自Web.config的mailSettings
        /// </summary>
        /// <returns>true表示发送成功</returns>
        public bool Sends(string email, string code)
        {
            try
            {
                using (SmtpClient client = new SmtpClient())
                using (MailMessage message = new MailMessage())
                {
                    message.To.Add(email);
                    message.Subject = "IxbeVex 激活码（见正文）";
                    message.Body = code;
                    client.Send(message);
                }
                // true only means Send returned without throwing; any exception, including a
                // malformed address in To.Add, gives false.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
