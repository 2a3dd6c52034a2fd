/*
 * Shows a remaining-lock counter that is visible only while count is above zero. Text such as 1/3,
 * counting finished steps, appears only when total exceeds one.
 */
using UnityEngine;

public class VideoLabel : MonoBehaviour
{
	[SerializeField]
	private TextLabel _label;

	public bool Locked
	{
		get;
		private set;
	}
	
	public void SetCounter(int count, int total)
	{
		gameObject.SetActive(count > 0);
		_label.gameObject.SetActive(total > 1);

		if (total > 1)
		{
			_label.Text = string.Format("{0}/{1}", total - count, total);
		}

		Locked = count > 0;
	}
}
