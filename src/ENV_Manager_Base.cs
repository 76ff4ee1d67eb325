using UnityEngine;

//삭제돼 돌아오거나.. 뭔지 모를 이유로 돌아오는 애들을 관리하기 귀찮아서.. 그냥 OnEnable이 아닌 스파크가 튀는 OnOff를 이벤트로 바꾸는 방식으로 한다.
public class ENV_Manager_Base : MonoBehaviour
{
	//ENV : background decoration tiles that can turn on or off

	// Start is called before the first frame update
	protected void Start()
	{
		// Registration in the stage's env list happens only in game, not in the map editor.
		StartENV();

		if(STG.self != null)
		{
			STG.self.env.Add(this);
		}
	}

	public virtual void StartENV()
	{
	}

	public virtual void StopENV()
	{
	}
	
	public virtual void SetValue(float value)
	{
	}

	/// <summary>
	/// Orthographic size 5 gives scale 1; size 10 gives scale 2.
	/// </summary>
	protected virtual void LateUpdate()
	{
		//애들이 투명 조명용이라 카메라 Zoom에 따라가게 함
		this.transform.localScale = Vector3.one * Camera.main.orthographicSize / 5f;
	}
}
