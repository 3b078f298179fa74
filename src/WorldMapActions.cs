/*
 * On entering the world map, saves player data, and if a pending walkTo level id is non-negative,
 * sends the player token from that level's spot to its next spot, then clears the request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class WorldMapActions : MonoBehaviour
{
    void Start() {
        PlayerData.data.Save();

        if (PlayerData.data.walkTo >= 0) {
            WalkTo(PlayerData.data.walkTo);
        }

    
    
    }

    void WalkTo(int id) {
        GameObject[] levelSpots = GameObject.FindGameObjectsWithTag("LevelSpot");
    
    
    
        for (int i = 0; i < levelSpots.Length; i++) {
            // Spots are matched by the levelId of their levelToLoad, and each matching spot with a
            // nextLevel issues a move.
            if (levelSpots[i].GetComponent<LevelSpot>().levelToLoad.levelId == id) {
            
                
                Debug.Log("current " + levelSpots[i].name);
                if(levelSpots[i].GetComponent<LevelSpot>().nextLevel)
                    PlayerToken.playerToken.MoveToPositon(levelSpots[i].GetComponent<LevelSpot>().nextLevel);
            
            }
        
        }
    
         
        // Resetting walkTo to -1 keeps a later scene entry from repeating the walk.
        PlayerData.data.walkTo = -1;
    
    }
    void Update()
    {

    }
}
