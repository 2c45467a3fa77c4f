/*
 * Runs one enemy attack pattern as a frame-stepped coroutine. DanmakuMain sets the enemy's points
 * and the stage time, glides the enemy to (223, 123), and then loops forever on two counters. The
 * main counter alternates a repositioning move with a MainShot volley, and the sub counter fires
 * single aimed small bullets on its own period. MainShot runs as a separate coroutine, so its
 * staggered rows overlap the main loop. It calls Ready for mirrored pairs, and Ready calls Shoot
 * for a three-speed stack. Each wait also spins while allManager.pauseFlag is set, so pausing
 * freezes all timing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 弾幕その1
/// </summary>
public class Danmaku01 : Danmaku
{
	float enemyX;
	float enemyY;

    protected override IEnumerator DanmakuMain()
    {
		yield return null;

		player = stage.player;

		enemy.SetMaxPoint(30000);
		enemy.SetPoint(30000);
		stage.SetTime(48f);

		enemy.MoveToPosition
		(
			223f,
			123f,
			60
		);

		// Waits the same 60 frames given to the move, not counting paused frames, before the enemy
		// can be damaged.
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
		int mainFrame = 110 - rank * 10;
		int subFrame = 0;

		bool upFlag = false;
		if(Random(0f, 2.0f) > 1.0f)
		{
			upFlag = true;
		}

		// The main cycle is 140 - rank*10 frames. Starting the counter at 110 - rank*10 puts the
		// first volley 30 frames in. After each volley the counter restarts and passes 80 -
		// rank*10 to trigger the move; for rank 0 that is 80 frames after the shot.
		while(true)
		{
			// 移動位置を変えて撃つ
			if(mainFrame == 80 - rank * 10)
			{
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();

				float addAngle;

				// upFlag flips after every move, so moves alternate between the 210–330 and 30–150
				// angle bands. Each band is tilted toward decreasing x when the enemy is right of
				// the reference, which is the player's x half the time and 223 otherwise.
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

				float x = enemyX + 60f * Cos(addAngle);
				float y = enemyY + 40f * Sin(addAngle);

				// The clamp keeps the target inside x 44–403 and y 44–451.
				x = Mathf.Min(Mathf.Max(x, 44f), 403f);
				y = Mathf.Min(Mathf.Max(y, 44f), 451f);

				enemy.MoveToPosition(x, y, 60);
			}
			// 大きい弾
			else if(mainFrame >= 140 - rank * 10)
			{
				StartCoroutine(MainShot(200f));
				mainFrame = 0;
			}

			// 小さい弾
			if(subFrame >= 100 - rank * 25)
			{
				// Fires every 100 - rank*25 frames: every 100 frames at rank 0 and every 25 at
				// rank 3. The bullet starts up to 64 units from the enemy in a random direction
				// but keeps the angle aimed from the enemy's centre.
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();
				float playerY = player.GetPositionY();

				float angle = Atan2(playerY - enemyY, playerX - enemyX);

				float angle2 = Random(0f, 360f);
				float random2 = Random(0f, 64f);

				stage.CreateBullet
				(
					enemyX + Cos(angle2) * random2,
					enemyY + Sin(angle2) * random2,
					1.5f,
					angle,
					1,
					10,
					3,
					5
				);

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
		float angle2 = angle1 * 0.5f;
		float angle3 = angle2 * 0.5f;

		int number = 6 + rank;

		// For rank 0 (number 6) the steps are 25, about 14.3 and about 8.3, so the three arcs
		// close from 200, 100 and 50 toward 90 at different rates.
		float angle1_difference = angle1 / (number + 2);
		float angle2_difference = angle2 / (number + 1);
		float angle3_difference = angle3 / number;

		for(int count = 0; count < number; count++)
		{
			Ready(angle1);
			Ready(angle2);
			Ready(angle3);

			angle1 -= angle1_difference;
			angle2 -= angle2_difference;
			angle3 -= angle3_difference;

			// 0.133fの間隔
			for(int i = 0; i < 8; i++)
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
		// The pair mirrors about 90: angle 50 gives 140 and 40.
		Shoot( angle + 90);
		Shoot(-angle + 90);
		allManager.soundController.PlaySoundEffect(4);
	}

	// みんなが知っているやつ
	void Shoot(float angle)
	{
		float fromX = enemy.GetPositionX() + 24f * Cos(angle);
		float fromY = enemy.GetPositionY() + 24f * Sin(angle);

		// Rank 0 speeds are 3.6, 3.0 and 2.4. All three leave the same point 24 units out, so they
		// spread into a line along the angle.
		float speed = 3.6f + rank * 0.3f;

		for(int count = 0; count < 3; count++)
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

			speed -= 0.6f;
		}
	}
}
