/*
 * Runs an enemy attack that alternates an 80-unit repositioning move with a MainShot fan every 120
 * frames. On its own counter it also fires small aimed bullets that widen into a spread as rank
 * rises. MainShot runs as a coroutine and steps three arcs down over ten rows, calling Ready for
 * mirrored directions and Shoot for four-bullet stacks. DanmakuMain fixes the spread angle of the
 * small bullets once from rank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弾幕その23
/// </summary>
public class Danmaku23 : Danmaku
{
	float enemyX;
	float enemyY;

    protected override IEnumerator DanmakuMain()
    {
		yield return null;

		player = stage.player;

		enemy.SetMaxPoint(30000);
		enemy.SetPoint(30000);
		stage.SetTime(54f);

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

		// upFlag starts false with no coin flip, so the first move always uses the 30–150 band.
		bool upFlag = false;

		// 弾幕の数
		int number = rank;

		// 弾幕同士の角度
		float angle_difference = 90 / (number + 1 + rank * 4);

		// angle_difference comes from integer division and is then stored as a float. Rank 1 gives
		// 90/6 = 15, rank 2 gives 90/11 = 8 and rank 3 gives 90/16 = 5; rank 0 has no side
		// bullets.
		while(true)
		{
			// 移動位置を変えて撃つ
			if(mainFrame == 80)
			{
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();

				float angle;

				if(upFlag == true)
				{
					if(Random(0f, 2.0f) > 1.0f)
					{
						if(enemyX > playerX)
						{
							angle = Random(210, 300);
						}
						else
						{
							angle = Random(240, 330);
						}
					}
					else
					{
						if(enemyX > 223f)
						{
							angle = Random(210, 300);
						}
						else
						{
							angle = Random(240, 330);
						}
					}
				}
				else
				{
					if(Random(0f, 2.0f) > 1.0f)
					{
						if(enemyX > playerX)
						{
							angle = Random(60, 150);
						}
						else
						{
							angle = Random(30, 120);
						}
					}
					else
					{
						if(enemyX > 223f)
						{
							angle = Random(60, 150);
						}
						else
						{
							angle = Random(30, 120);
						}
					}
				}

				upFlag = !upFlag;

				// The move offset is 80 on both axes over 80 frames, clamped to x 44–403 and y
				// 44–451.
				float x = enemyX + 80f * Cos(angle);
				float y = enemyY + 80f * Sin(angle);

				x = Mathf.Min(Mathf.Max(x, 44f), 403f);
				y = Mathf.Min(Mathf.Max(y, 44f), 451f);

				enemy.MoveToPosition(x, y, 80);
			}
			// 弾幕シューターに変身
			else if(mainFrame >= 120)
			{
				StartCoroutine(MainShot(160f));
				mainFrame = 0;
			}

			// 小さい弾
			if(subFrame >= 70 - rank * 10)
			{
				// Fires every 70 - rank*10 frames; because subFrame starts at -30, the first shot
				// comes after 100 frames at rank 0. The spawn point is 16–48 units from the enemy,
				// and the aim is taken from that point.
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();
				float playerY = player.GetPositionY();

				float angle2 = Random(0f, 360f);
				float random2 = Random(16f, 48f);
				float fromX = enemyX + Cos(angle2) * random2;
				float fromY = enemyY + Sin(angle2) * random2;
				float angle = Atan2(playerY - fromY, playerX - fromX);

				stage.CreateBullet
				(
					fromX,
					fromY,
					2.8f,
					angle,
					1,
					0,
					3,
					0
				);

				// 弾幕化するんじゃい(小さい弾)
				for(int i = 0; i < rank; i++)
				{
					// Each pass adds one bullet on each side at ±angle_difference*(i+1), giving 1
					// + 2*rank bullets in all. Rank 1 fires at -15, 0 and +15 degrees around the
					// aim.
					stage.CreateBullet
					(
						fromX,
						fromY,
						2.8f,
						angle + angle_difference * (i + 1),
						1,
						0,
						3,
						0
					);

					stage.CreateBullet
					(
						fromX,
						fromY,
						2.8f,
						angle - angle_difference * (i + 1),
						1,
						0,
						3,
						0
					);
				}

				allManager.soundController.PlaySoundEffect(4);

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

	// みんなが知っているやつ
	IEnumerator MainShot(float angle1)
	{
		float angle2 = angle1 * 0.7f;
		float angle3 = angle1 * 0.4f;

		int number = 10;

		// Rank 0 steps are 155/10.9 ≈ 14.2, 107/10.6 ≈ 10.1 and 59/9.9 ≈ 6.0. Each rank shrinks
		// every divisor by 0.3, so the arcs close faster over the ten rows.
		float angle1_difference = (angle1 - 5) / (number - 0.0f + 0.9f - rank * 0.3f);
		float angle2_difference = (angle2 - 5) / (number - 0.3f + 0.9f - rank * 0.3f);
		float angle3_difference = (angle3 - 5) / (number - 1.0f + 0.9f - rank * 0.3f);

		for(int i = 0; i < number; i++)
		{
			Ready(angle1);
			Ready(angle2);
			Ready(angle3);

			angle1 -= angle1_difference;
			angle2 -= angle2_difference;
			angle3 -= angle3_difference;

			for(int j = 0; j < 10; j++)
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

		// Rank 0 speeds are 3.2, 2.9, 2.6 and 2.3. Rank 3 starts at 3.8 and steps down by 0.15.
		float speed = 3.2f + rank * 0.2f;
		float speed_difference = 0.3f - rank * 0.05f;

		for(int count = 0; count < 4; count++)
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

			speed -= speed_difference;
		}
	}
}
