/*
 * An empty component with no fields or behaviour of its own.
 */
using UnityEngine;

public class UI_BTN_MAIN_GAME_INFO_TUT : MonoBehaviour
{
}
