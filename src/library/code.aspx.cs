/*
 * Serves a four-character verification image. Each request generates a new code, draws it as a GIF
 * straight into the response, and stores the same string in session under "code" for later
 * comparison. Drawing and storing must use the same string, and the session value is replaced on
 * every load of the image.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace library
{
    public class code : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string checkCode = GenerateCheckCode();
            CreateCheckCodeImage(checkCode);
            // Overwrites any earlier code, so only the most recently loaded image matches.
            Session.Add("code", checkCode);
        }
        private string GenerateCheckCode()
        {
            int number;
            char code;
            string checkCode = string.Empty;
            // A cryptographic generator supplies four fresh bytes for each character.
            System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                random.GetBytes(bytes);
                // Masking clears the sign bit, so the modulo results are never negative. An even
                // number gives an even digit (0, 2, 4, 6 or 8). An odd number gives a letter:
                // since 26 is even, an odd number modulo 26 stays odd, so only B, D, …, Z appear.
                // For example, 37 is odd and 37 % 26 = 11, which gives 'L'.
                number = BitConverter.ToInt32(bytes, 0) & int.MaxValue;
                if (number % 2 == 0)
                    code = (char)('0' + number % 10);
                else
                    code = (char)('A' + number % 26);
                checkCode += code.ToString();
            }
            return checkCode;
        }
        private void CreateCheckCodeImage(string checkCode)
        {
            // For a blank code nothing is drawn and the response keeps the page's normal output.
            if (checkCode == null || checkCode.Trim() == string.Empty)
                return;
            System.Drawing.Color[] c = { System.Drawing.Color.Red, System.Drawing.Color.Green, System.Drawing.Color.Orange, System.Drawing.Color.Brown, System.Drawing.Color.DarkBlue };
            string[] fonts = { "Arial" };
            // The width is 12.5 pixels per character, rounded up, so four characters give a 50 by
            // 20 image.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap((int)System.Math.Ceiling(checkCode.Length * 12.5), 20);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
            try
            {
                Random random = new Random();
                g.Clear(System.Drawing.Color.White);
                System.Drawing.Font font = new System.Drawing.Font(fonts[random.Next(fonts.Length)], 12, System.Drawing.FontStyle.Bold);
                // The gradient runs between two randomly picked colours, possibly the same one, at
                // a 1.2 degree angle across the whole image.
                System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), c[random.Next(c.Length)], c[random.Next(c.Length)], 1.2f, true);
                g.DrawString(checkCode, font, brush, 2, 2);
                System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Silver);
                g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);
                // Drops any buffered page markup so the response body holds only the GIF bytes.
                Response.ClearContent();
                Response.ContentType = "image/Gif";
                Response.BinaryWrite(stream.ToArray());
                stream.Dispose();
                pen.Dispose();
                brush.Dispose();
                font.Dispose();
            }
            finally
            {
                // The graphics and bitmap are released even if drawing or writing fails; the other
                // drawing objects are disposed only on success.
                g.Dispose();
                image.Dispose();
            }
        }       
    }
}
