using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EZProtocol.Tests
{
    public class SerialPathTests
    {
        [Fact]
        public void GetVersionShowsDecodedReplyAndFillsBoxes()
        {
            using (Bench bench = new Bench())
            {
                bench.ClickAndWait("InitStatusPollBN", "DeviceStatus");
                Assert.Contains("SerialNumber \t= EP0012/34", bench.Log);
                Assert.Contains("FWVersion \t= 01.02.03", bench.Log);
                Assert.Contains("Protocol Ver \t= 00.00.07", bench.Log);
                Assert.Contains("DeviceType \t= PROBE", bench.Log);
                Assert.Contains("DeviceStatus \t= PROBE_OK", bench.Log);
                Assert.Equal("1234", bench.Text("AddressTB"));
                Assert.Equal("01.02.03", bench.Text("FWVersionTB"));
                Assert.Equal("EP0012/34", bench.Text("SerialNumberTB"));
                Assert.Equal(1, bench.Get<ComboBox>("DeviceTypesCB").SelectedIndex);
                Assert.Equal(1, bench.Get<ComboBox>("DeviceTypeCB").SelectedIndex);
            }
        }
    }
}
