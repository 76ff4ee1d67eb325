/*
 * Starts a quick test session on a bench map. Each variant fills a QuickTestData with the EMPTY
 * level, a fixed map, no flip, normal weather and named scripts, then runs it; StartBenchTest
 * launches the battle variant.
 */
using UnityEngine;
public class BenchTest
{
	public static void StartBenchTest()
	{

		DoTest_Battle();
	}

	public static void DoTest_Base()
	{
		QuickTestData d = new QuickTestData();
		d.Init();

		d.level_name = "EMPTY";
		d.map_name = "BENCH_TEST";
		d.map_flip = MapFlipStrategy.NONE;
		d.weather = "NORMAL";
		d.scripts.Add("SystetmInfo");
		d.scripts.Add("BlockInput");

		d.DoTest();
	}

	public static void DoTest_Battle()
	{
		QuickTestData d = new QuickTestData();
		d.Init();

		d.level_name = "EMPTY";
		d.map_name = "BENCH_TEST_BATTLE";
		d.map_flip = MapFlipStrategy.NONE;
		d.weather = "NORMAL";
		d.scripts.Add("SystetmInfo");
		d.scripts.Add("BlockInput");
		d.scripts.Add("BenchTest_Battle(@interval=35)");

		d.DoTest();
	}
}
