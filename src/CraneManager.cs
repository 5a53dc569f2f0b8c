/*
 * Declares option sets for a crane's motion and for prop spawn sides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VALRINIA.BlockTower
{
	public enum CraneMode { Swing, Slide }

	public enum PropSpawnSide { Both, Right, Left }
}
