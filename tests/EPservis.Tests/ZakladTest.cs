using Xunit;

namespace EPservis.Tests
{
	public class ZakladTest
	{
		[Fact]
		public void Spojeni()
		{
			NacteneKonstanty nac = Program.NactiTexty(new EPISdotNET.Registry.EPISRegister("EpText.xml"));
			ParametryEpis par = new ParametryEpis(nac);
			Exbios exbios = new Exbios(par, nac);
			exbios.TimeOutOccur += delegate { };
			Assert.True(exbios.OpenCom("COM1"));
			Assert.True(exbios.Alive());
		}
	}
}
