/*
 * Update moves the crane from its own moveTime, which grows only while GameManager reports an
 * active round, so pausing freezes the crane and resuming continues its path. A tap drops at the
 * current x. The first block always lands, and each later block must come within BlockSize of the
 * top block's x. Landed blocks form a list from lowestBlock through Block.nextBlock. A miss ends
 * the round and starts UIManager's result coroutine.
 */
using UnityEngine;

namespace VALRINIA.BlockTower
{
    /// <summary>
    /// Moves its block by its CraneMode and drops it on a tap: a block that lands on the top of
    /// the tower is stacked, a miss ends the round. Other scripts reach it through the static
    /// instance set in Awake.
    /// </summary>
    public class BlockCrane : MonoBehaviour
    {
        public CraneMode CraneMode;
        public float Range = 3f;
        public float Speed = 2f;
        public float BlockSize = 1f;

        public bool firstDeploy = true;
        public GameObject lowestBlock;

        GameObject topBlock;
        int blockCount;
        float moveTime;

        public static BlockCrane instance;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (!GameManager.instance.gameActive)
            {
                return;
            }
            moveTime = moveTime + Time.deltaTime;
            Vector3 position = transform.position;
            if (CraneMode == CraneMode.Swing)
            {
                // Swing: x = sin(t·2)·3, for example t = 0.5 gives sin(1)·3 ≈ 2.52; x stays within
                // −3 to 3.
                position.x = Mathf.Sin(moveTime * Speed) * Range;
            }
            else
            {
                // Slide moves at a steady speed from −3 to 3 and back every 6 s; for example, t =
                // 1 gives PingPong(2, 6) − 3 = −1.
                position.x = Mathf.PingPong(moveTime * Speed, Range * 2) - Range;
            }
            transform.position = position;

            if (Input.GetMouseButtonDown(0))
            {
                DropBlock(position.x);
            }
        }

        void DropBlock(float x)
        {
            firstDeploy = false;
            // The boundary counts as a miss: with the top block at 0.2, a drop at 1.2 is 1.0 away
            // and ends the round without adding a block.
            if ((topBlock != null) && (Mathf.Abs(x - topBlock.transform.position.x) >= BlockSize))
            {
                GameManager.instance.gameActive = false;
                StartCoroutine(UIManager.instance.ShowResultScreen("Game Over"));
                return;
            }

            GameObject block = new GameObject("Block");
            block.AddComponent<Block>();
            // The height comes from the count, so the fourth block (count 3) sits at y = 3.
            block.transform.position = new Vector3(x, blockCount * BlockSize, 0);
            if (topBlock == null)
            {
                lowestBlock = block;
            }
            else
            {
                topBlock.GetComponent<Block>().nextBlock = block;
            }
            topBlock = block;
            blockCount++;
            UIManager.instance.SetScore(blockCount.ToString());

            // With the default of 5, the sixth block hides the ground; nothing here shows it
            // again.
            if (blockCount > GameManager.instance.VisibleBlocksOnScreen)
            {
                GameManager.instance.Ground.gameObject.SetActive(false);
            }
        }
    }
}
