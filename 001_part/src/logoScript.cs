/*
 * Sends StartUp to popUpGO, waits one frame, then destroys this object's parent, which removes
 * this object with it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class logoScript : MonoBehaviour
{
	public GameObject popUpGO;

	public virtual IEnumerator ActivateOtherGO()
	{
		popUpGO.SendMessage("StartUp");
		yield return null;
		Destroy(transform.parent.gameObject);
	}
	public virtual void Main() {}
}
