/*
 * Debug helper that stays alive across scene loads and loads the localization language on start.
 * Holding Tab and pressing A fires the achievement alert once per press. Its public methods only
 * log UI pointer and select events.
 */
using UnityEngine;
using Ralrenix;

namespace Ralrenix
{
	public class DEBUGBUTTONS : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
		
		void Start(){
			TextLocalization.LoadLanguage(CommonUtils.getLanguage());
		}
		// Update is called once per frame
		void Update ()
		{
			if(Input.GetKey(KeyCode.Tab) && Input.GetKeyDown(KeyCode.A)){
				WK_AlertViewManager.Instance.AlertAchievementCharacter();
			}
		}
		
		public void PointerDown()
		{
			Debug.Log("PointerDown on Splitscreen Button");
		}
		public void PointerEnter()
		{
			Debug.Log("PointerEnter on Splitscreen Button");
		}
		public void OnSelect()
		{
			Debug.Log("OnSelect on Splitscreen Button");
		}
	}
}
