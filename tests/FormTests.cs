/*
 * Tests the form page through the PhoneHost Phone against form 301 of the content server. OpenForm
 * starts from a wiped store and registers a random account. It waits until the app has left the
 * login pages, then taps 服务 on the tiles home to reach the form. Fill types the four text fields.
 * Photo writes a temporary file of the given number of zero bytes. The server's success toast
 * reports the attachment's byte count, so the toast shows which photo, if any, was posted.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using PhoneHost;
using Xunit;

namespace CalraRel.Tests
{
    /// <summary>
    /// The form page (ShowForm around Controls.Form) as the phone opens it from the home screen's 服务
    /// channel, against the content server's form 301: its fields, the server's checks, the catalog
    /// cascade, the submit and an attached photo.
    /// </summary>
    [Collection("server")]
    public class FormTests
    {
        private readonly ServerFixture server;

        public FormTests(ServerFixture server)
        {
            this.server = server;
            // HomeMode is kept by the shared fixture and other classes change it, so each instance
            // sets tiles again.
            server.Server.HomeMode = "tiles";
        }

        /// <summary>Registers a new account on a fresh phone and opens the 服务 channel's form.</summary>
        private static Phone OpenForm()
        {
            Phone.WipeStore();
            Phone phone = new Phone();
            phone.Launch();
            phone.Wait();
            phone.Type("txtUserName", "f" + Guid.NewGuid().ToString("N").Substring(0, 8));
            phone.Type("txtPassWord", "secret1");
            phone.Tap("注册");
            // The first request of a process can start after Wait's quiet time: wait again until home shows.
            for (int i = 0; i < 5 && phone.Frame.CurrentSource.OriginalString.StartsWith("/Login"); i++)
            {
                phone.Wait();
            }
            phone.Tap("服务");
            phone.Wait();
            return phone;
        }

        private static void Fill(Phone phone, string mobile)
        {
            phone.Type("name", "张三");
            phone.Type("mobile", mobile);
            phone.Type("pwd", "pw1");
            phone.Type("content", "你好");
        }

        private static string Photo(int size)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        [Fact]
        public void FormShowsEachFieldKindRefusesBadValuesWithTheirHintsCascadesAndSubmits()
        {
            Phone phone = OpenForm();
            string screen = phone.Screen();
            Assert.StartsWith("/show/ShowForm.xaml", phone.Frame.CurrentSource.OriginalString);
            foreach (string field in new[] { "TextBox name: []", "RichTextBox: 最多20字", "TextBox mobile: []", "PasswordBox pwd: []",
                "ListPicker province: [北京]", "ListPicker city: [东城区]", "RadioButton f: 女", "TextBox content: []", "bar: [上传] [提交] [拍照]" })
            {
                Assert.Contains(field, screen);
            }

            // An empty submit is refused by the server's check, and the refusal shows as a toast.
            phone.Bar("提交");
            phone.Wait();
            Assert.Contains("toast: CalraRel: 姓名不能为空", phone.Screen());

            // Picking 上海 reloads the city list through the catalog request, so the city picker
            // moves to 浦东新区.
            phone.Tap("上海");
            phone.Wait();
            screen = phone.Screen();
            Assert.Contains("ListPicker city: [浦东新区]", screen);
            Assert.Contains("ListPickerItem: 徐汇区", screen);

            Fill(phone, "123");
            phone.Bar("提交");
            phone.Wait();
            Assert.Contains("toast: CalraRel: 请输入11位手机号", phone.Screen());

            Fill(phone, "13800138000");
            phone.Tap("女");
            // The log covers only the accepted submit, so its &name= count shows what this one
            // request carried.
            StringWriter log = new StringWriter();
            server.Server.Log = TextWriter.Synchronized(log);
            phone.Bar("提交");
            phone.Wait();
            server.Server.Log = null;
            screen = phone.Screen();
            Assert.Contains("toast: CalraRel: 提交成功", screen);
            // Only this submit's values are sent, not those of the two refused submits as well.
            Assert.Single(Regex.Matches(log.ToString(), "&name="));
            // After a successful submit, the name box is empty again.
            Assert.Contains("TextBox name: []", screen);
        }

        [Fact]
        public void ChosenPhotoIsPostedWithTheValues()
        {
            Phone phone = OpenForm();
            string photo = Photo(1234);
            // File sets the path that the simulated chooser and camera hand back.
            phone.File(photo);
            phone.Bar("上传");
            phone.Wait();
            string screen = phone.Screen();
            Assert.Contains("opened: PhotoChooserTask: " + photo, screen);
            // With a photo chosen, 删除 takes the place of 上传 in the bar.
            Assert.Contains("bar: [删除] [提交] [拍照]", screen);

            Fill(phone, "13800138000");
            phone.Bar("提交");
            phone.Wait();
            Assert.Contains("toast: CalraRel: 提交成功，附件1234字节", phone.Screen());
        }

        [Fact]
        public void DeletedPhotoIsNotPostedAndACameraPhotoIs()
        {
            Phone phone = OpenForm();
            phone.File(Photo(77));
            phone.Bar("拍照");
            phone.Wait();
            string screen = phone.Screen();
            Assert.Contains("opened: CameraCaptureTask: ", screen);
            // The camera photo puts 删除 in place of 拍照. Deleting restores 拍照, and the next submit's
            // toast ends right after 提交成功 with no attachment text.
            Assert.Contains("bar: [上传] [提交] [删除]", screen);
            phone.Bar("删除");
            Assert.Contains("bar: [上传] [提交] [拍照]", phone.Screen());
            // An empty mobile number passes the server's checks.
            Fill(phone, "");
            phone.Bar("提交");
            phone.Wait();
            Assert.Contains("toast: CalraRel: 提交成功" + Environment.NewLine, phone.Screen());

            // A second camera capture hands back the same 77-byte file, which is then posted.
            phone.Bar("拍照");
            phone.Wait();
            Fill(phone, "");
            phone.Bar("提交");
            phone.Wait();
            Assert.Contains("toast: CalraRel: 提交成功，附件77字节", phone.Screen());
        }
    }
}
