/*
 * Restarts the inherited StartEffect coroutine whenever more than period seconds have accumulated.
 */
using UnityEngine;

public class LabelGlare : BaseGlare 
{
	private float _time;

	public float period = 5f;

	private void Update()
	{
		if(_time > period)
		{
			StartCoroutine(StartEffect());
			_time = 0f;
		}
		_time += Time.deltaTime;
	}
}
