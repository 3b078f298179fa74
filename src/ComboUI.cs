/*
 * Writes the combo count once at Start; for example, comboNumer 3 shows "x3".
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboUI : MonoBehaviour {

    public Text text;
    public int comboNumer;

    void Start () {

        text.text = "x" + comboNumer;

    }
	

}
