using System;
using System.Linq;
using PhoneHost;
using Xunit;
using Xunit.Abstractions;
using ZENDENEX.MODEL.Basic;

namespace CalraRel.Tests
{
    [Collection("server")]
    public class FormTests
    {
        private readonly ITestOutputHelper output;

        public FormTests(ServerFixture server, ITestOutputHelper output)
        {
            this.output = output;
        }

        [Fact]
        public void Scratch()
        {
            Phone.WipeStore();
            Phone phone = new Phone();
            CalraRel.App._ActionItem = new ActionItem { ActionID = 301, ActionType = 3, ZID = 105 };
            phone.Launch("/show/ShowForm.xaml");
            phone.Wait();
            output.WriteLine(phone.Screen());
            phone.Bar("提交");
            phone.Wait();
            output.WriteLine(phone.Screen());
            phone.Tap("上海");
            phone.Wait();
            output.WriteLine(phone.Screen());
            phone.Type("name", "张三");
            phone.Type("mobile", "123");
            phone.Type("pwd", "pw");
            phone.Type("content", "你好");
            phone.Bar("提交");
            phone.Wait();
            output.WriteLine(phone.Screen());
            phone.Type("name", "张三");
            phone.Type("mobile", "13800138000");
            phone.Type("pwd", "pw");
            phone.Type("content", "你好");
            phone.Tap("女");
            phone.File("../../../../stubs/ContentServer/image.png");
            phone.Bar("上传");
            phone.Wait();
            output.WriteLine(phone.Screen());
            phone.Bar("提交");
            phone.Wait();
            output.WriteLine(phone.Screen());
        }
    }
}
