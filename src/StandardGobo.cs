/*
 * A monster that adds nothing to the behavior of the Monster base class.
 */
using UnityEngine;

public class StandardGobo : Monster {



}
