/*
 * A spawned coin credits amount to the player's coins at once, pops upward with a random sideways
 * tilt and plays a spawn sound at half volume. After 1.4 seconds it shows a blink effect and
 * disappears 0.1 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour {

    private Rigidbody2D rBody;
    public GameObject comboUI, audioPlayer;
    public int amount = 1;


    public float movementSpeed;
    public List<AudioClip> spawnSounds;
    void Start () {
        rBody = GetComponent<Rigidbody2D>();
        rBody.AddForce(new Vector2(Random.Range(-1f, 1.1f),1) * 200);
        
        GameObject _audioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
        _audioPlayer.GetComponent<AudioController>().Play(spawnSounds[Random.Range(0, spawnSounds.Count)], 0.5f);

        PlayerData.data.AddCoins(amount);
        StartCoroutine(Destroy());

    }
    private IEnumerator Destroy()
    {
        yield return new WaitForSeconds(1.4f);
        Instantiate(EffectLibrary.effectLibrary.GetEffectByName("BlinkEffect"), transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        // With a GameObject argument this resolves to Object.Destroy, not to the parameterless
        // coroutine of the same name.
        Destroy(gameObject);
    }

}
