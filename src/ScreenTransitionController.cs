/*
 * Plays a screen wipe made of a 19 × 13 grid of cell objects, spaced 24 units apart and created as
 * children in Start. Each cell's timer grows along the diagonal, so the animation sweeps across
 * the grid. RunTransition recolors and restarts every cell and blocks input for 0.81 seconds
 * through GameManager.isTransactionBlock. Update keeps the grid on the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class ScreenTransitionController : MonoBehaviour
{
    public GameObject cellPrefub;
    public Color color = new Color(0.2039216f, 0.5882353f, 1, 1f);
    public float animationSpeed = 1;
    public float dissapearTimeMultiplier = 1;
    public float rotationSpeedMultiplier = 0.00075f;
    public Color homeRoomColor = new Color(0.2039216f, 0.5882353f, 1, 1f);
    [FormerlySerializedAs("mainScreenColor")]
    public Color mainMenuScreenColor = new Color(0.2270826f, .59f, .59f, 1f);

    public Color mapColor;

    /// <summary>
    /// Indexed as [x][y], with 19 columns of 13 cells each. RunTransition assumes Start has already
    /// filled it.
    /// </summary>
    private List<List<TransitionController>> transitionControllers;

    private void Start()
    {
        transitionControllers = new List<List<TransitionController>>();
        
        for (int x = 0; x < 19; x++)
        {
            var tcForLine = new List<TransitionController>();
            for (int y = 0; y < 13; y++)
            {
                // Cells span x from −218.5 to 213.5 and y from −138 to 150 in local space.
                var newVector = new Vector3(x * 24 - 48 - 170.5f, y * 24 - 150 + 12);
                var newController = Instantiate(cellPrefub, newVector, Quaternion.identity).GetComponent<TransitionController>();
                // Cells start in diagonal order: x = 0, y = 12 gets 1, and x = 18, y = 0 gets 31,
                // each multiplied by dissapearTimeMultiplier.
                newController.timer = (int)((x + (13 - y)) * dissapearTimeMultiplier);
                newController.isToBlack = false;
                newController.transform.parent = transform;
                newController.transform.localPosition = newVector;
                newController.animationSpeed = animationSpeed;
                newController.color = color;
                newController.rotationSpeedMultiplier = rotationSpeedMultiplier;
                tcForLine.Add(newController);
            }
            transitionControllers.Add(tcForLine);
        }
    }

    // isFilling - true - growing, false - shrinking
    public void RunTransition(bool isFilling, Color color, bool onlyBlock = false)
    {
        this.color = color;
        // With onlyBlock set, the block is raised but never cleared here, so something else must
        // clear it.
        StartCoroutine(blockButtonsForAWhile(onlyBlock));
        for (int x = 0; x < 19; x++)
        {
            for (int y = 0; y < 13; y++)
            {
                var transitionController = transitionControllers[x][y];
                transitionController.spriteRenderer.color = color;
                // Timers are reset the same way as in Start, so each run repeats the diagonal
                // sweep.
                transitionController.timer = (int)((x + (13 - y)) * dissapearTimeMultiplier);
                transitionController.isToBlack = isFilling;
                // Growing cells don't rotate. Only shrinking cells use the rotation multiplier.
                transitionController.rotationSpeedMultiplier = isFilling ? 0 : rotationSpeedMultiplier;
                transitionController.ReRunAnimation();
            }
        }
    }

    private void Update()
    {
        // Follows the camera in x and y only, with z set to 0.
        var p = GameManager.instance.mainSfCamera.gameObject.transform.position;
        transform.position = new Vector3(p.x, p.y);
    }

    private System.Collections.IEnumerator blockButtonsForAWhile(bool onlyBlock)
    {
        GameManager.isTransactionBlock = true;
        
        yield return new WaitForSeconds(0.81f);
        
        if (!onlyBlock)
        {
            GameManager.isTransactionBlock = false;
        }
    }
}
