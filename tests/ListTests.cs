using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using CalraRel.Controls;
using CalraRel.Controls.UIControl;
using PhoneHost;
using Xunit;
using ZENDENEX.MODEL.Basic;

namespace CalraRel.Tests
{
    /// <summary>
    /// Lists (ActionType 1) as PageNavigation opens them on ShowList, hosted by ListGrid in the style the
    /// action's UIControl names; "我追" and "设置" through the same host.
    /// </summary>
    [Collection("server")]
    public class ListTests
    {
        public ListTests(ServerFixture server)
        {
        }

        /// <summary>Waits again while the screen lacks text: Wait can end before a slow request has started.</summary>
        private static string Shown(Phone phone, string text)
        {
            string screen = phone.Screen();
            for (int i = 0; i < 5 && !screen.Contains(text); i++)
            {
                phone.Wait();
                screen = phone.Screen();
            }
            return screen;
        }

        private static Phone OpenList(long actionID, int uiControl)
        {
            return OpenList(ChannelTests.SignedIn("/MainPage.xaml"), actionID, uiControl);
        }

        /// <summary>Opens the list as a channel's action does: PageNavigation from the current page.</summary>
        private static Phone OpenList(Phone phone, long actionID, int uiControl, string actionParam = null)
        {
            ActionItem action = new ActionItem();
            action.ActionID = actionID;
            action.ActionType = 1;
            action.UIControl = uiControl;
            action.ActionParam = actionParam;
            Dispatcher.UI.BeginInvoke(() => PageNavigation.PageNavigate(phone.Page, action, "/MainPage.xaml"));
            phone.Wait();
            return phone;
        }

        [Fact]
        public void ListPagesOnRunsRowAndServerActionsAndBackReturns()
        {
            Phone phone = ChannelTests.SignedIn(null);
            ChannelTests.WaitFor(phone, "新闻");
            phone.Tap("新闻");
            phone.Wait();
            string screen = Shown(phone, "城市公园开放");
            Assert.Contains("TextBlock: 新闻", screen);
            Assert.Contains("TextBlock: 城市公园开放", screen);
            Assert.DoesNotContain("天气转暖", screen);
            Assert.Contains("bar: [刷新] [签到]", screen);

            phone.Tap("更多>>");
            phone.Wait();
            screen = Shown(phone, "天气转暖");
            Assert.Contains("TextBlock: 城市公园开放", screen);
            Assert.Contains("TextBlock: 天气转暖", screen);

            phone.Bar("签到");
            phone.Wait();
            Assert.Contains("签到成功", Shown(phone, "签到成功"));
            phone.Tap("收藏");
            phone.Wait();
            Assert.Contains("收藏成功", Shown(phone, "收藏成功"));

            phone.Tap("国际航线增加");
            phone.Wait();
            Shown(phone, "page: /show/ShowContent.xaml");
            Assert.StartsWith("/show/ShowContent.xaml?pageFrom=/show/ShowList.xaml", phone.Frame.CurrentSource.OriginalString);
            phone.Back();
            phone.Wait();
            Assert.StartsWith("/show/ShowList.xaml", phone.Frame.CurrentSource.OriginalString);
            Assert.Contains("TextBlock: 天气转暖", Shown(phone, "天气转暖"));
        }

        /// <summary>The list control that ListGrid hosts on the current page.</summary>
        private static UserControl ListControl(Phone phone)
        {
            return (UserControl)((ListGrid)((Grid)phone.Page.FindName("Main")).Children.Single()).Children.Single();
        }

        [Fact]
        public void CategoryRowReloadsInPlaceAndTheListsBackReturnsToTheWholeList()
        {
            Phone phone = ChannelTests.SignedIn("/MainPage.xaml");
            foreach (int style in new[] { 0, 5 })
            {
                OpenList(phone, 201, style);
                Shown(phone, "国际");
                phone.Tap("国际");
                phone.Wait();
                string screen = Shown(phone, "返回");
                Assert.Contains("TextBlock: 国际航线增加", screen);
                Assert.DoesNotContain("城市公园开放", screen);
                Assert.Contains("[返回]", screen);

                phone.Bar("返回");
                phone.Wait();
                Assert.Contains("TextBlock: 城市公园开放", Shown(phone, "城市公园开放"));
                Assert.StartsWith("/show/ShowList.xaml", phone.Frame.CurrentSource.OriginalString);

                // 国内 pages on below its first page when the "more" row itself is tapped; its last page has
                // no "more" and one header, and back still returns to the whole list.
                phone.Tap("国内");
                phone.Wait();
                Shown(phone, "返回");
                ListBox rows = (ListBox)ListControl(phone).FindName("itemList");
                Dispatcher.UI.BeginInvoke(() => rows.SelectedItem = rows.Items.Cast<ListBoxItem>().Single(r => "loading".Equals(r.Tag)));
                phone.Wait();
                screen = Shown(phone, "图书馆延长开放");
                Assert.Contains("TextBlock: 城市公园开放", screen);
                Assert.DoesNotContain("更多>>", screen);
                Assert.Single(screen.Split('\n'), line => line.Contains("每页三条"));
                phone.Bar("返回");
                phone.Wait();
                Assert.Contains("TextBlock: 国际航线增加", Shown(phone, "国际航线增加"));

                // With three entries stacked, back goes to 国际; its row 体育赛事预告 (after a row without
                // a default action) opens 国内 in place, which is stacked in turn.
                phone.Tap("国际");
                phone.Wait();
                Shown(phone, "返回");
                ActionItem cata = new ActionItem { ActionID = 201, ActionType = 1, UIControl = style, ActionParam = "&Cata=2" };
                Collection<ActionItem> stack = new Collection<ActionItem> { cata, cata, cata };
                ((dynamic)ListControl(phone)).BackActionItems = stack;
                phone.Bar("返回");
                phone.Wait();
                Shown(phone, "体育赛事预告");
                phone.Tap("体育赛事预告");
                phone.Wait();
                Assert.Contains("TextBlock: 城市公园开放", Shown(phone, "城市公园开放"));
                Assert.Equal(new[] { "&Cata=2", "&Cata=2", "&Cata=1" }, stack.Select(a => a.ActionParam));
            }
        }

        [Fact]
        public void EachUIControlOpensItsListStyleWhichPagesOn()
        {
            Phone phone = ChannelTests.SignedIn("/MainPage.xaml");
            foreach (Tuple<int, int, Type, string, string> list in new[]
            {
                Tuple.Create(201, 0, typeof(List), "新闻", "天气转暖"), Tuple.Create(202, 1, typeof(ListUIOne), "图片墙", "p4.png"),
                Tuple.Create(204, 2, typeof(ListUITwo), "画廊", "古镇"), Tuple.Create(203, 3, typeof(ListUIThree), "精选", "本周推荐"),
                Tuple.Create(205, 4, typeof(ListUIFour), "快讯", "音乐节"), Tuple.Create(206, 5, typeof(ListUIFive), "书架", "游记"),
                Tuple.Create(209, 6, typeof(List), "其他", "官网"),
            })
            {
                OpenList(phone, list.Item1, list.Item2);
                ListGrid listGrid = (ListGrid)((Grid)phone.Page.FindName("Main")).Children.Single();
                Assert.IsType(list.Item3, listGrid.Children.Single());
                string screen = Shown(phone, "更多>>");
                Assert.Contains(list.Item4, screen);
                Assert.DoesNotContain(list.Item5, screen);
                phone.Tap("更多>>");
                phone.Wait();
                Assert.Contains(list.Item5, Shown(phone, list.Item5));
            }
        }

        [Fact]
        public void ARefreshedListOfStyleThreeOrFourPagesOnBelowItsFirstPageUpToTheLast()
        {
            Phone phone = ChannelTests.SignedIn("/MainPage.xaml");
            foreach (Tuple<int, int, string, string, string> list in new[]
            {
                Tuple.Create(205, 4, "快讯", "道路施工", "音乐节"), Tuple.Create(203, 3, "精选", "周末去哪儿", "本周推荐"),
            })
            {
                OpenList(phone, list.Item1, list.Item2);
                Shown(phone, list.Item4);
                phone.Bar("刷新");
                phone.Wait();
                Shown(phone, list.Item4);
                phone.Tap("更多>>");
                phone.Wait();
                string screen = Shown(phone, list.Item5);
                Assert.Contains(list.Item4, screen);
                Assert.DoesNotContain("更多>>", screen);
                Assert.Equal(screen.IndexOf("TextBlock: " + list.Item3), screen.LastIndexOf("TextBlock: " + list.Item3));
            }
            // Style 3: three tiles on the first page (the last row half full) and one on the second, each in a place of its own.
            Canvas tiles = (Canvas)ListControl(phone).FindName("canvasContentList");
            Assert.Equal(4, tiles.Children.Select(t => ((FrameworkElement)t).Margin).Distinct().Count());
        }

        [Fact]
        public void ListsOfStyleThreeAndFourRunEachRowsActionAndGoBackOneStepAtATime()
        {
            // 快讯's first row has only a button; the second row still opens its own content.
            Phone phone = OpenList(205, 4);
            Shown(phone, "道路施工");
            phone.Tap("道路施工");
            phone.Wait();
            Shown(phone, "page: /show/ShowContent.xaml");
            Assert.StartsWith("/show/ShowContent.xaml", phone.Frame.CurrentSource.OriginalString);

            // A category list opened first has no screen to go back to.
            foreach (int style in new[] { 3, 4 })
            {
                OpenList(phone, 201, style, "&Cata=2");
                Assert.DoesNotContain("[返回]", Shown(phone, "海外展会开幕"));
            }

            // 国际, then 国内 (its row 体育赛事预告), back, 国内 again and its next page by selecting the "more" row.
            OpenList(phone, 201, 4);
            Shown(phone, "国际");
            phone.Tap("国际");
            phone.Wait();
            Shown(phone, "海外展会开幕");
            phone.Tap("体育赛事预告");
            phone.Wait();
            Shown(phone, "城市公园开放");
            phone.Bar("返回");
            phone.Wait();
            Shown(phone, "海外展会开幕");
            phone.Tap("体育赛事预告");
            phone.Wait();
            Shown(phone, "城市公园开放");
            ListBox rows = (ListBox)ListControl(phone).FindName("itemList");
            Dispatcher.UI.BeginInvoke(() => rows.SelectedIndex = rows.Items.Count - 1);
            phone.Wait();
            Shown(phone, "图书馆延长开放");
            phone.Bar("返回");
            phone.Wait();
            string screen = Shown(phone, "海外展会开幕");
            Assert.Contains("[返回]", screen);
            Assert.DoesNotContain("城市公园开放", screen);
        }

        /// <summary>The buttons on the canvas of the list control that the page shows.</summary>
        private static Button[] Buttons(Phone phone)
        {
            ListGrid listGrid = (ListGrid)((Grid)phone.Page.FindName("Main")).Children.Single();
            Canvas canvas = (Canvas)((FrameworkElement)listGrid.Children.Single()).FindName("canvasContentList");
            return canvas.Children.OfType<Button>().ToArray();
        }

        /// <summary>Presses the tile whose action has that name (a tile shows no text of its own to tap).</summary>
        private static void Press(Phone phone, string actionName)
        {
            Button button = Buttons(phone).First(b => b.Tag != null && ((ActionItem)b.Tag).ActionName == actionName);
            Dispatcher.UI.BeginInvoke(() => typeof(ButtonBase).GetMethod("RaiseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null));
            phone.Wait();
        }

        [Fact]
        public void AStyleOneTwoOrThreeListAppendsPagesAfterARefreshAndKeepsItsHistory()
        {
            Phone phone = ChannelTests.SignedIn("/MainPage.xaml");
            foreach (int uiControl in new[] { 1, 2, 3 })
            {
                OpenList(phone, 204, uiControl);
                Shown(phone, "更多>>");
                phone.Bar("刷新");
                phone.Wait();
                Shown(phone, "更多>>");
                phone.Tap("更多>>");
                phone.Wait();
                string screen = Shown(phone, "u=g3.png");
                Assert.Contains("u=g1.png", screen);
                Assert.Contains("u=g3.png", screen);
                Assert.DoesNotContain("更多>>", screen);

                // A category opened on its own has no earlier list to go back to.
                ActionItem category = new ActionItem();
                category.ActionID = 201;
                category.ActionType = 1;
                category.UIControl = uiControl;
                category.ActionParam = "&Cata=2";
                Dispatcher.UI.BeginInvoke(() => PageNavigation.PageNavigate(phone.Page, category, "/MainPage.xaml"));
                phone.Wait();
                Assert.DoesNotContain("[返回]", Shown(phone, "bar:"));

                // Back, then forward again: the forward list is recorded, so back returns to 国际,
                // not to the whole list.
                OpenList(phone, 201, uiControl);
                Shown(phone, "更多>>");
                Press(phone, "国际");
                Press(phone, "国内");
                phone.Bar("返回");
                phone.Wait();
                Press(phone, "国内");
                phone.Bar("返回");
                phone.Wait();
                Shown(phone, "[返回]");
                string[] actions = Buttons(phone).Select(b => b.Tag == null ? "" : ((ActionItem)b.Tag).ActionName).ToArray();
                Assert.Contains("国内", actions);
                Assert.DoesNotContain("国际", actions);
            }
        }

        [Fact]
        public void AStyleOneListLaysItsPicturesAndCategoriesInRowsOfThree()
        {
            Phone phone = OpenList(201, 1);
            Shown(phone, "更多>>");
            Button[] buttons = Buttons(phone);
            Assert.Equal(6, buttons.Length);
            foreach (Button a in buttons)
            {
                Assert.True(a.Margin.Left + a.Width <= 480, a.Margin.Left + " + " + a.Width);
                foreach (Button b in buttons.Where(b => b != a))
                {
                    bool apart = a.Margin.Left + a.Width <= b.Margin.Left || b.Margin.Left + b.Width <= a.Margin.Left
                        || a.Margin.Top + a.Height <= b.Margin.Top || b.Margin.Top + b.Height <= a.Margin.Top;
                    Assert.True(apart, a.Margin.Left + "," + a.Margin.Top + " overlaps " + b.Margin.Left + "," + b.Margin.Top);
                }
            }
        }

        [Fact]
        public void FollowedChannelsAndSettingsShowTheirListsAndAResultRunsItsAction()
        {
            Phone phone = ChannelTests.SignedIn("/MangeZendenex.xaml");
            string screen = Shown(phone, "取消订阅");
            Assert.Contains("TextBlock: 新闻", screen);
            Assert.Contains("Button: 取消订阅", screen);
            Assert.DoesNotContain("周边", screen);

            // Back from a content of a followed channel returns to the one list, where it was.
            phone.Tap("每日要闻");
            phone.Wait();
            phone.Tap("城市公园开放");
            phone.Wait();
            phone.Back();
            phone.Wait();
            Assert.Single(((Grid)phone.Page.FindName("Main")).Children);

            phone = ChannelTests.SignedIn("/ZendenexSetting.xaml");
            screen = Shown(phone, "关于");
            Assert.Contains("TextBlock: 设置", screen);
            Assert.Contains("TextBlock: 意见反馈", screen);
            Assert.Contains("TextBlock: 关于", screen);

            // 帮助 is a server action whose result carries its own action: content 503.
            phone.Tap("帮助");
            phone.Wait();
            Shown(phone, "page: /show/ShowContent.xaml");
            Assert.StartsWith("/show/ShowContent.xaml?pageFrom=/ZendenexSetting.xaml", phone.Frame.CurrentSource.OriginalString);

            // In a style-5 list, a row's 取消订阅 beside its default action keeps its strip; 402 reloads the
            // list without the channel.
            phone = OpenList(400, 5);
            Shown(phone, "取消订阅");
            ListBox rows = (ListBox)ListControl(phone).FindName("itemList");
            Assert.NotEqual(0, ((StackPanel)((StackPanel)((ListBoxItem)rows.Items[0]).Content).Children[1]).Height);
            phone.Tap("取消订阅");
            phone.Wait();
            screen = Shown(phone, "图片");
            Assert.Contains("已取消订阅", screen);
            Assert.DoesNotContain("TextBlock: 新闻", screen);
        }
    }
}
