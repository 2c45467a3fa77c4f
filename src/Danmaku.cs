/*
 * Base class for bullet pattern scripts. Start runs the subclass's DanmakuMain as a coroutine, and
 * the helpers forward to the shared StageBasic, so patterns take random numbers and trigonometry
 * from the stage.
 */
using System.Collections;
using UnityEngine;

public abstract class Danmaku : MonoBehaviour
{
	public StageBasic stage;
	public Enemy enemy;
	public PlayerController player;
	public AllManager allManager;
	public int rank;

	protected virtual void Start()
	{
		StartCoroutine(DanmakuMain());
	}

	protected abstract IEnumerator DanmakuMain();

	protected float Random(float min, float max)
	{
		return stage.Random(min, max);
	}

	protected float Cos(float f)
	{
		return stage.Cos(f);
	}

	protected float Sin(float f)
	{
		return stage.Sin(f);
	}

	protected float Atan2(float y, float x)
	{
		return stage.Atan2(y, x);
	}
}
