/*
 * Collects shared names and settings: storage keys, event names, names passed to
 * Saver.CallJavaScripts, the grid size, and resource folder paths.
 */
using UnityEngine;
using Lean.Pool;
using Sirenix.OdinInspector;
public static class Consts
{
	//Storage Field
	public const string S_GameProgress = "S_GameProgress";
	public const string S_Coins = "S_Coins";
	
	//Event Field
	public const string E_UpdateProgress = "E_UpdateProgress";
	public const string E_UpdateLevel = "E_UpdateLevel";
	public const string E_LevelClear = "E_LevelClear";
	
	public const string E_OnWinPage = "E_OnWinPage";
	public const string E_OnInGamePage = "E_OnInGamePage";
	public const string E_CollectCoin = "E_CollectCoin";
	public const string E_WinPageEndCollectCoin = "E_WinPageEndCollectCoin";
	public const string E_WinPageEndCollectCoinNoAD = "E_WinPageEndCollectCoinNoAD";
	public const string E_OnFinishVideoCoinBonus = "E_OnFinishVideoCoinBonus";
	public const string E_OnFinishVideoFreeCoin = "E_OnFinishVideoFreeCoin";
	public const string E_UpdateGolbalCoin = "E_UpdateGolbalCoin";
	/// <summary>
	/// AliyunLog passes this name with every log line it sends.
	/// </summary>
	public const string UpdataALY = "UpdataALY";
	public const string GotoMarket = "GotoMarket";
	public const string Share = "Share";

	//Grid
	public static int Row = 16;
	public static int Col = 10;

	//Path
	public static string Path_Prefab = "Prefabs/";
	public static string Path_Unit  = "Sprites/Units/";
	public static string Path_Material = "Art/Materials/";
	public static string Path_Texture = "Art/Textures/";
	public static string Path_UI = "UI/";
	public static string Path_Vfx = "VFX/";
	public static string Path_Atlas = "Atlas/";
	public static string Path_Data_Level = "Data/Levels/";
	public static string Path_Data_LevelOverview = "Data/LevelOverview/";
	public static string Path_Data_Item = "Data/Items/";
	public static string Path_Item_Model = "Art/Models/Items/";
	public static string Path_Sound = "Sounds/";
}
