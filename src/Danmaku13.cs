/*
 * Runs an enemy attack that alternates a small repositioning drift with a MainShot fan and, on a
 * separate counter, fires a rank-dependent burst of aimed bullets. DanmakuMain owns both counters
 * and starts MainShot and SubShot as coroutines, so they keep firing across later frames of the
 * loop. MainShot steps three narrowing arcs and, through Ready and Shoot, emits mirrored stacks
 * whose bullet count grows with rank. SubShot also rewrites the shared enemyX and enemyY fields
 * that the move step reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弾幕その13
/// </summary>
public class Danmaku13 : Danmaku
{
	float enemyX;
	float enemyY;

    protected override IEnumerator DanmakuMain()
    {
		yield return null;

		player = stage.player;

		enemy.SetMaxPoint(30000);
		enemy.SetPoint(30000);
		stage.SetTime(42f);

		enemy.MoveToPosition
		(
			223f,
			123f,
			60
		);

		for(int i = 0; i < 60; i++)
		{
			yield return null;

			while(allManager.pauseFlag == true)
			{
				yield return null;
			}
		}

		enemy.SetInvincible(false);

		enemyX = enemy.GetPositionX();
		enemyY = enemy.GetPositionY();

		// 弾の頻度
		int mainFrame = 90;
		int subFrame = -30;

		bool upFlag = false;
		if(Random(0f, 2.0f) > 1.0f)
		{
			upFlag = true;
		}

		// 難易度別に弾の色、形を変える
		int bulletId;
		int color;

		// Ranks outside 0–3 fall back to the rank 0 bullet shape and colour.
		switch(rank)
		{
			case 0:
				bulletId = 15;
				color = 6;
			break;

			case 1:
				bulletId = 1;
				color = 6;
			break;

			case 2:
				bulletId = 18;
				color = 3;
			break;

			case 3:
				bulletId = 25;
				color = 3;
			break;

			default:
				bulletId = 15;
				color = 6;
			break;
		}

		// mainFrame starts at 90, which puts the first fan 30 frames in and then one every 120
		// frames, with the move at 80 in each cycle. subFrame starts at -30, which delays the
		// first aimed burst to 150 frames, after which bursts come every 120 frames.
		while(true)
		{
			// 移動位置を変えて撃つ
			if(mainFrame == 80)
			{
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();

				float addAngle;

				if(upFlag == true)
				{
					if(Random(0f, 2.0f) > 1.0f)
					{
						if(enemyX > playerX)
						{
							addAngle = Random(210, 300);
						}
						else
						{
							addAngle = Random(240, 330);
						}
					}
					else
					{
						if(enemyX > 223f)
						{
							addAngle = Random(210, 300);
						}
						else
						{
							addAngle = Random(240, 330);
						}
					}
				}
				else
				{
					if(Random(0f, 2.0f) > 1.0f)
					{
						if(enemyX > playerX)
						{
							addAngle = Random(60, 150);
						}
						else
						{
							addAngle = Random(30, 120);
						}
					}
					else
					{
						if(enemyX > 223f)
						{
							addAngle = Random(60, 150);
						}
						else
						{
							addAngle = Random(30, 120);
						}
					}
				}

				upFlag = !upFlag;

				// Offsets of 20 by 10 over 80 frames keep this drift short. The target is still
				// clamped to x 44–403 and y 44–451.
				float x = enemyX + 20f * Cos(addAngle);
				float y = enemyY + 10f * Sin(addAngle);

				x = Mathf.Min(Mathf.Max(x, 44f), 403f);
				y = Mathf.Min(Mathf.Max(y, 44f), 451f);

				enemy.MoveToPosition(x, y, 80);
			}
			// 大きい弾
			else if(mainFrame >= 120)
			{
				StartCoroutine(MainShot(120f));
				mainFrame = 0;
			}

			// 小さい弾
			if(subFrame >= 120)
			{
				StartCoroutine(SubShot(bulletId, color));
				subFrame = 0;
			}

			mainFrame++;
			subFrame++;
			yield return null;

			// 一時停止中の動作
			while(allManager.pauseFlag == true)
			{
				yield return null;
			}
		}
	}

	// 難易度別に弾の数の変わる狙い弾
	IEnumerator SubShot(int bulletId, int color)
	{
		// Rank 0 fires 3 bullets and rank 3 fires 9, spaced 4 unpaused frames apart.
		int number = 3 + rank * 2;

		enemyX = enemy.GetPositionX();
		enemyY = enemy.GetPositionY();

		float playerX = player.GetPositionX();
		float playerY = player.GetPositionY();

		// The angle is fixed once, so the whole burst follows the line to where the player was
		// when it began. Each bullet's spawn point, one unit out along that line, still tracks the
		// enemy as it moves.
		float angle = Atan2(playerY - enemyY, playerX - enemyX);

		for(int count = 0; count < number; count++)
		{
			float fromX = enemy.GetPositionX() + Cos(angle);
			float fromY = enemy.GetPositionY() + Sin(angle);

			// 弾
			stage.CreateBullet
			(
				fromX,
				fromY,
				2f + rank,
				angle,
				bulletId,
				color,
				3,
				3
			);

			allManager.soundController.PlaySoundEffect(4);

			// 待機
			for(int i = 0; i < 4; i++)
			{
				yield return null;

				// 一時停止中の動作
				while(allManager.pauseFlag == true)
				{
					yield return null;
				}
			}
		}
	}

	// みんなが知っているやつ
	IEnumerator MainShot(float angle1)
	{
		// With 120 the arcs are 120, 84 and 58.8. At rank 0 (number 6) they step by 120/9 ≈ 13.3,
		// 84/8 = 10.5 and 58.8/6 = 9.8.
		float angle2 = angle1 * 0.7f;
		float angle3 = angle2 * 0.7f;

		int number = 6 + rank;

		float angle1_difference = angle1 / (number + 3);
		float angle2_difference = angle2 / (number + 2);
		float angle3_difference = angle3 / number;

		for(int count = 0; count < number; count++)
		{
			Ready(angle1);
			Ready(angle2);
			Ready(angle3);

			angle1 -= angle1_difference;
			angle2 -= angle2_difference;
			angle3 -= angle3_difference;

			for(int i = 0; i < 9; i++)
			{
				yield return null;

				// 一時停止中の動作
				while(allManager.pauseFlag == true)
				{
					yield return null;
				}
			}
		}

		yield return null;
	}

	// 弾を用意
	void Ready(float angle)
	{
		Shoot( angle + 90);
		Shoot(-angle + 90);
		allManager.soundController.PlaySoundEffect(4);
	}

	// みんなが知っているやつ
	void Shoot(float angle)
	{
		float fromX = enemy.GetPositionX() + 24f * Cos(angle);
		float fromY = enemy.GetPositionY() + 24f * Sin(angle);

		float speed = 2.4f;
		float speed_difference = 0.6f;

		// Speeds rise from 2.4 by 0.6, so rank 0 gives 2.4, 3.0 and 3.6, and rank 3 adds 4.2, 4.8
		// and 5.4.
		for(int count = 0; count < 3 + rank; count++)
		{
			stage.CreateBullet
			(
				fromX,
				fromY,
				speed,
				angle,
				14,
				6,
				3,
				3
			);

			speed += speed_difference;
		}
	}
}
