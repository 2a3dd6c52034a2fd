/*
 * Holds the sprite that Tutorial swaps and fades to act out gestures.
 */
using UnityEngine;

public class TutorialFinger : MonoBehaviour 
{
	public tk2dBaseSprite View;
	

}
