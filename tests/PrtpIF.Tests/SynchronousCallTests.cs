/*
 * Checks the calls that answer at once against the sample templates. en-US offers IDs 1 and 2,
 * template 2 is named Journey, and template 3 is outside the en-US list. Each bad call must throw
 * a COMException with the expected HRESULT.
 */
using System.IO;
using PrtpIF;
using Xunit;

namespace PrtpIF.Tests
{
	/// <summary>
	/// テンプレート、タイトル、prtp、エディション
	/// </summary>
	public class SynchronousCallTests
	{
		[Fact]
		public void TemplateCatalogue_ListsTheLanguagesTemplatesAndTheirProperties()
		{
			IPrtpManager manager = Host.Manager("en-US");
			Assert.Equal(new[] { 1, 2 }, manager.ValidTemplateIdList);
			Assert.Equal("Journey", manager.GetProperty(2, PrtpProperty.TemplateName));
		}

		[Fact]
		public void TemplateCatalogue_Errors()
		{
			Host.AssertError(0x2000, () => { int[] ids = Host.Manager("fr-FR").ValidTemplateIdList; });
			// A manager with no language set gives 0x4003, while an ID outside the list gives
			// 0x4001.
			Host.AssertError(0x4003, () => new PrtpManager().GetProperty(1, PrtpProperty.TemplateName));
			IPrtpManager manager = Host.Manager("en-US");
			// ja-JPのテンプレートはen-USのリストに無い
			Host.AssertError(0x4001, () => manager.GetProperty(3, PrtpProperty.TemplateName));
			Host.AssertError(0x4002, () => manager.GetProperty(1, (PrtpProperty)99));
		}

		[Fact]
		public void Titles_ValidTypesOfTheTemplate()
		{
			Assert.Equal(new[] { TitleType.MainTitle, TitleType.SubTitle, TitleType.EndTitle }, Host.Manager("en-US").GetValidTitleType(1));
		}

		[Fact]
		public void Titles_Errors()
		{
			IPrtpManager manager = Host.Manager("en-US");
			Host.AssertError(0x7000, () => manager.GetValidTitleType(3));
			// As with GetProperty, a manager whose language was never set gives a code of its own.
			Host.AssertError(0x7001, () => new PrtpManager().GetValidTitleType(1));
			Host.AssertError(0x8000, () => manager.SetTitle("Summer", TitleType.MainTitle, 3));
			Host.AssertError(0x8001, () => manager.SetTitle("Summer", (TitleType)99, 1));
			Host.AssertError(0x8002, () => new PrtpManager().SetTitle("Summer", TitleType.MainTitle, 1));
		}

		[Fact]
		public void Edition_DeluxeOnTheSampleTemplates()
		{
			Assert.Equal(0, new PrtpManager().GetVMSEdition());
		}

		[Fact]
		public void Prtp_Errors()
		{
			// GetTempFileName creates an empty file, which is deleted at the end.
			string prtp = Path.GetTempFileName();
			IPrtpManager manager = Host.Manager("en-US");
			Host.AssertError(0x4100, () => manager.LoadPrtp(prtp + ".missing"));
			Host.AssertError(0x4101, () => new PrtpManager().LoadPrtp(prtp));
			// Reading a prtp property before any LoadPrtp or Make gives 0x4200.
			Host.AssertError(0x4200, () => manager.GetPrtpProperty(PrtpProperty.VmpPath));
			File.Delete(prtp);
		}
	}
}
