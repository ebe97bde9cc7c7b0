/*
 * Event data with item counts, level, coin value and coin position.
 */
using UnityEngine;

public partial class EvtArgs
{
	public int CurrentItems;
	public int TotalItems;
	public int Level;
	public int CoinValue;
	public Vector3 CoinPosition;
}
