/*
 * A scale button type with an empty Start method and no other members.
 */
using UnityEngine;
using Hive;


public class SubscribeButton : ScaleButton
{
	private void Start()
	{
	}
}
