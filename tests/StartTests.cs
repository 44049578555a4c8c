/*
 * The page opened as the host opens it.
 */
using System.Windows.Forms;
using Sunny.UI;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartFillsTheListsAndOpensTheSearchPage()
        {
            var page = Ui.Open();
            Assert.Equal(4, Ui.Do(() => Ui.Get<UIComboTreeView>(page, "SaveToList").Nodes.Count));
            Assert.Contains("SUV, low mileage", Ui.Do(() => Ui.Get<Control>(page, "WebView").Text));
            Ui.Do(page.Close);
        }
    }
}
