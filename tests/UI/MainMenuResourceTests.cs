/*
 * Validates the Toolbar.xml and Menu.xml that ResourceManager loads. Every toolbar entry needs an
 * image that resolves, a non-empty cmd and a text attribute. Each top-level menu node needs text.
 * Every descendant either has text, together with an image attribute that is empty or resolves, or
 * has no text and must then carry a name.
 */
using System.Xml;
using Xunit;

namespace HouseClient.Tests.UI
{
    public class MainMenuResourceTests
    {
        /// <summary>
        /// 主窗体按 Toolbar.xml / Menu.xml 建工具栏和菜单：每项的图片都要取得到，
        /// 菜单 cmd 为“类别,键”，无文字的子项（分隔线）要有 name。
        /// </summary>
        [Fact]
        public void EveryToolbarAndMenuEntryResolves()
        {
            XmlDocument tool = ResourceManager.GetXmlDocument("Toolbar.xml");
            Assert.NotEmpty(tool.DocumentElement.ChildNodes);
            foreach (XmlNode node in tool.DocumentElement.ChildNodes)
            {
                Assert.NotNull(ResourceManager.GetImage(node.Attributes["image"].Value));
                Assert.False(string.IsNullOrEmpty(node.Attributes["cmd"].Value));
                Assert.NotNull(node.Attributes["text"]);
            }

            XmlDocument menu = ResourceManager.GetXmlDocument("Menu.xml");
            int commands = 0;
            foreach (XmlNode top in menu.DocumentElement.ChildNodes)
            {
                Assert.NotNull(top.Attributes["text"]);
                foreach (XmlNode node in top.SelectNodes(".//*"))
                {
                    if (node.Attributes["text"] == null)
                    {
                        Assert.NotNull(node.Attributes["name"]);
                        continue;
                    }
                    // Entries with text must carry an image attribute; if it is missing, reading
                    // Value throws and the test fails.
                    string image = node.Attributes["image"].Value;
                    Assert.True(image.Length == 0 || ResourceManager.GetImage(image) != null, image);
                    if (node.Attributes["cmd"] != null)
                    {
                        // cmd must split into exactly two comma-separated parts, the first being
                        // "1" or "2"; entries without cmd are allowed but are not counted.
                        string[] cmd = node.Attributes["cmd"].Value.Split(',');
                        Assert.Equal(2, cmd.Length);
                        Assert.Contains(cmd[0], new[] { "1", "2" });
                        commands++;
                    }
                }
            }
            // Requiring at least one command stops a menu whose entries all lack cmd from passing.
            // GetImage must return null for an unknown name, and the House 32x32 image must load.
            Assert.True(commands > 0);
            Assert.Null(ResourceManager.GetImage("Images.NoSuch.png"));
            Assert.NotNull(HouseResource.House.House.House_32x32);
        }
    }
}
