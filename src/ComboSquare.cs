/*
 * Empty component; it gives the player's ComboSquare child its type.
 */
using UnityEngine;

public class ComboSquare : MonoBehaviour
{
}
