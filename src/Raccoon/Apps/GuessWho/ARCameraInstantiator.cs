using UnityEngine;

namespace JalvaNor.Raccoon.Apps.GuessWho
{
	public class ARCameraInstantiator : MonoBehaviour {
		public GameObject arcamera;
		
	    // Start is called before the first frame update
	    void Start()
	    {
		    try
			{
				Instantiate(arcamera);
			}
			catch (System.Exception e)
			{
				Debug.Log("This thing did crash on instantiating camera");
				Debug.Log(e);
			}
	    }
	}
}
