/*
 * Checks that Chrono.Copy takes over all six date and time bytes and that Clear zeroes them, and
 * that ChronoArch.Clear zeroes its four.
 */
using RAPOPCServer;
using Xunit;

public class ChronoTests
{
	[Fact]
	public void J7_Chrono_Clear_and_Copy_cover_all_six_parts()
	{
		Chrono src = new Chrono { da_day = 31, da_mon = 12, da_year = 26, ti_hour = 23, ti_min = 59, ti_sec = 58 };
		Chrono copy = new Chrono();
		copy.Copy(src);
		Assert.Equal(new byte[] { 31, 12, 26, 23, 59, 58 }, new[] { copy.da_day, copy.da_mon, copy.da_year, copy.ti_hour, copy.ti_min, copy.ti_sec });
		src.Clear();
		// new byte[6] is six zeros, which is the expected state after Clear.
		Assert.Equal(new byte[6], new[] { src.da_day, src.da_mon, src.da_year, src.ti_hour, src.ti_min, src.ti_sec });
	}

	[Fact]
	public void J8_ChronoArch_Clear_zeroes_its_four_parts()
	{
		ChronoArch arch = new ChronoArch { da_day = 1, da_mon = 2, da_year = 3, ti_hour = 4 };
		arch.Clear();
		Assert.Equal(new byte[4], new[] { arch.da_day, arch.da_mon, arch.da_year, arch.ti_hour });
	}
}
