/*
 * Switches between an outer and an inner room view from the character's position against diagonal
 * lines. Each switch swaps which cleanable items are active: the first five belong to one room,
 * the rest to the other. At each level start, the outer room is forced 0.2 s later.
 */
using System.Collections;
using UnityEngine;

public class LevelCanCastle : MonoBehaviour {
    
    public GameObject roomOut;
    public GameObject roomIn;
    public float wallThreshold1;
    public float wallThreshold2;

    private void Start() {
        GameManager.lm.onLevelStartAction += OnLevelCanCastleStart;
        OnLevelCanCastleStart();
    }

    private void OnLevelCanCastleStart() {
        if (gameObject.activeInHierarchy) {
            StartCoroutine(SetItems());
        }
    }
    
    private IEnumerator SetItems() {
        yield return new WaitForSeconds(0.2f);
        SwitchRoom(0,true);
    }

    private void Update() {
        Vector3 characterPos = GameManager.character.transform.position;

        // The band between y = 19 - 0.5x and y = -67 + 0.5x is split at y = -9 - 0.5x: above that
        // line is the inner room, below it the outer room.
        if(characterPos.y < 19 - characterPos.x * 0.5f && characterPos.y > -67 + characterPos.x * 0.5f) {
            
            if(characterPos.y > -9 - characterPos.x * 0.5f) {
                SwitchRoom(1, false);
            } else {
                SwitchRoom(0, false);
            }
            
        } else if(characterPos.y > wallThreshold1 - characterPos.x) {

            if(characterPos.y > wallThreshold2 + characterPos.x * 0.5f) {
                SwitchRoom(0, false);
            } else {
                SwitchRoom(1, false);
            }
        } 
    }
    
    /// <summary>
    /// Room 0 turns on every item and then turns off the first five. Room 1 does the reverse. A
    /// swap happens only when the other room is showing, unless force is set, and the level needs
    /// at least five items.
    /// </summary>
    private void SwitchRoom(int roomNumber, bool force = false) {
        if(roomNumber == 0) {
            if(roomIn.activeSelf || force) {
                roomOut.SetActive(true);
                roomIn.SetActive(false);

                RG.gm.levelManager.itemsToClean.ForEach(itc => {
                    itc.gameObject.SetActive(true);
                });

                for (int i = 0; i < 5; i++) {
                    RG.gm.levelManager.itemsToClean[i].gameObject.SetActive(false);
                }
            }
        } else if(roomNumber == 1) {
            if(roomOut.activeSelf) {
                roomOut.SetActive(false);
                roomIn.SetActive(true);

                RG.gm.levelManager.itemsToClean.ForEach(itc => {
                    itc.gameObject.SetActive(false);
                });

                for (int i = 0; i < 5; i++) {
                    RG.gm.levelManager.itemsToClean[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
