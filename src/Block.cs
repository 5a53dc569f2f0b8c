using UnityEngine;

namespace VALRINIA.BlockTower
{
    /// <summary>
    /// A block of the tower, linked to the block stacked on it.
    /// </summary>
    public class Block : MonoBehaviour
    {
        public GameObject nextBlock;
    }
}
