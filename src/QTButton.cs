/*
 * Drives a single quick-time button. A click reports success to the player and removes the button;
 * if 1.5 seconds of unpaused time pass without a click, it reports failure and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador;

public class QTButton : MonoBehaviour {
	
	private Animator animator;
	float _tsButtonSpawned;
	
	public bool ButtonInputReceived{ get; set; }
	
	void Start () 
	{
		animator = GetComponentInChildren<Animator>();
		
		ButtonInputReceived = false;
		
		Button button = GetComponent<Button>();
        button.onClick.AddListener(()=>{OnClick();});
		
		_tsButtonSpawned = 0;
	}
	
	public void OnClick()
    {
		SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.QTButtonClick,Camera.main.transform);
		
		switch(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name)
		{
		// Spawned buttons carry Unity's default clone name, so only those buttons react here.
		case "QTButton(Clone)":
			ButtonInputReceived = true;
			SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Player>().ProcessInput(InputData.QT_Success, Vector3.zero);
    		Destroy(gameObject);
			break;
		}
    }
	
	void Update () 
	{
		// While the game is paused or over, the animation freezes and the return skips the timer,
		// so paused time does not count toward the timeout.
		if(SingleTon<GameManager>.Instance.gameState == GameManager.GameState.Paused ||
		   SingleTon<GameManager>.Instance.gameState == GameManager.GameState.EndGame)
		{
			animator.speed = 0;
			return;
		}
		
		if(animator != null && animator.speed != 1)
		{
			animator.speed = 1;
		}
		
		_tsButtonSpawned += Time.deltaTime;
		
		if(_tsButtonSpawned >= 1.5f)
		{
			if(!ButtonInputReceived)
			{
				SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Player>().ProcessInput(InputData.QT_Failed, Vector3.zero);
			}
			
			Destroy(gameObject);
		}
		
		
	}
	
	public void DestroyButton()
	{
		Destroy(gameObject);
	}
	
}
