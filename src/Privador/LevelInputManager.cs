/*
 * Turns a new touch into a shoot command. Start forces the InGame state. On each in-game frame,
 * the first touch is raycast from inputCamera when it begins, and the target point is sent to the
 * player.
 */
using UnityEngine;

namespace Privador
{
	public class LevelInputManager : MonoBehaviour 
	{
		public Camera inputCamera;
		
		void Start () 
		{
			if(inputCamera == null)
			{
				inputCamera = Camera.main;
			}
			
			SingleTon<GameManager>.Instance.SetGameState(GameManager.GameState.InGame);
		}
		
		void Update () 
		{
			if(SingleTon<GameManager>.Instance.gameState != GameManager.GameState.InGame)	return;		

			CheckInput();
		}
		
		void CheckInput()
		{	
			if(Input.touchCount > 0)
			{
				foreach(Touch t in Input.touches)
				{
					int fingerId = t.fingerId;
					// Any touch over a UI element cancels input for the whole frame, so tapping
					// buttons never fires a shot.
					if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(fingerId))
					{
						return;
					}
				}
				
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					Vector3 touchPos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
					HandleTouchInput(touchPos); 
				}
			}
			return;
		}
		
		void HandleTouchInput(Vector3 touchPos)
		{
			Ray ray = inputCamera.ScreenPointToRay(touchPos);
			RaycastHit hit;
			Vector3 inputTarget = Vector3.zero;
			if (Physics.Raycast(ray, out hit)) 
			{
				inputTarget = hit.point;
			}
			else
			{
				// With nothing hit, it aims at a point 30 units along the ray.
				inputTarget = ray.origin + ray.direction * 30;
			}
			SingleTon<GameManager>.Instance.GetPlayer().GetComponent<Player>().ProcessInput(InputData.Shoot, inputTarget);
		}
	}
}
