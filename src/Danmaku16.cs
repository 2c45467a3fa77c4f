/*
 * Calls UseSpell(32 + rank) and fires mirrored MainShot fans every 120 frames, plus small bullets
 * aimed at the player from random points around the enemy. Every third fan, starting with the
 * first, also spawns an Enemy with 550 points at each Shoot origin, driven by EnemyBullet. The
 * endFlag field links the two. DanmakuMain raises it on the frame before each enemy-spawning fan.
 * An EnemyBullet that finds it set fires its one bullet with negated speed instead of the normal
 * one, then calls BossShot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弾幕その16
/// </summary>
public class Danmaku16 : Danmaku
{
	float enemyX;
	float enemyY;

	bool endFlag = false;

    protected override IEnumerator DanmakuMain()
    {
		yield return null;

		player = stage.player;

		enemy.UseSpell(32 + rank);
		enemy.SetMaxPoint(5500);
		enemy.SetPoint(5500);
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
		int subFrame = 0;

		int flag = 0;
		int count = 0;

		// flag counts the fans fired so far. flag % 3 == 0 marks fans 0, 3, 6 and so on as
		// enemy-spawning; endFlag is raised at mainFrame 119 before each of them and cleared when
		// that fan starts.
		while(true)
		{
			if(flag % 3 == 0 && mainFrame == 119)
			{
				endFlag = true;
			}

			// 大玉を発射
			if(mainFrame >= 120)
			{
				if(flag % 3 == 0)
				{
					endFlag = false;
				}

				StartCoroutine(MainShot(200f, flag % 3 == 0, count));

				flag++;
				count++;

				mainFrame = 0;
			}

			// 小玉の狙い撃ち
			if(subFrame >= 60 - rank * 8)
			{
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();
				float playerY = player.GetPositionY();

				// The spawn point is 32–64 units from the enemy at a random angle, and the aim is
				// taken from that point rather than from the enemy's centre.
				float angle = Random(0f, 360f);
				float number = Random(32f, 64f);
				float fromX = enemyX + Cos(angle) * number;
				float fromY = enemyY + Sin(angle) * number;

				float shootAngle = Atan2(playerY - fromY, playerX - fromX);

				stage.CreateBullet
				(
					fromX,
					fromY,
					2.3f + rank * 0.3f,
					shootAngle,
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
	IEnumerator MainShot(float angle1, bool flag, int count)
	{
		// At rank 0 the arcs are 200, 120 and 72. Each rank takes 0.4 off angle2, and that reduced
		// value then feeds angle3.
		float angle2 = angle1 * 0.6f - rank * 0.4f;
		float angle3 = angle2 * 0.6f - rank * 0.4f;

		int number = 4 + rank;

		// count grows by one per fan and takes 0.125 off each divisor, so the steps widen over
		// time. At rank 0, angle1 steps by 200/6 ≈ 33.3 on the first fan and by 200/5 = 40 on the
		// ninth.
		float angle1_difference = angle1 / (number + 2 - count * 0.125f);
		float angle2_difference = angle2 / (number + 1 - count * 0.125f);
		float angle3_difference = angle3 / (number - count * 0.125f);

		for(int i = 0; i < number; i++)
		{
			Ready(angle1, flag);
			Ready(angle2, flag);
			Ready(angle3, flag);

			angle1 -= angle1_difference;
			angle2 -= angle2_difference;
			angle3 -= angle3_difference;

			for(int j = 0; j < 8 - rank; j++)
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
	void Ready(float angle, bool flag)
	{
		Shoot( angle + 90, flag);
		Shoot(-angle + 90, flag);
		allManager.soundController.PlaySoundEffect(4);
	}

	// みんなが知っているやつ
	void Shoot(float angle, bool flag)
	{
		float fromX = enemy.GetPositionX() + 32f * Cos(angle);
		float fromY = enemy.GetPositionY() + 32f * Sin(angle);

		float speed = 3.6f;
		// Rank 0 gives 3.6 then 1.8. After the loop, speed has dropped to about 0, so
		// speed_difference / 2 (0.9 at rank 0) is the speed handed to EnemyBullet.
		float speed_difference = speed / (2 + rank);	// 弾の数でスピードの減少値を変える

		for(int count = 0; count < 2 + rank; count++)
		{
			stage.CreateBullet
			(
				fromX,
				fromY,
				speed,
				angle,
				8,
				6,
				3,
				3
			);

			speed -= speed_difference;
		}

		// たまに撃ってくる弾幕
		if(flag == true)
		{
			StartCoroutine
			(
				EnemyBullet
				(
					stage.CreateEnemy
					(
						fromX,
						fromY,
						2,
						false
					),
					angle,
					speed_difference / 2f
				)
			);
		}
	}

	/// <summary>
	/// Points the spawned enemy along angle, gives it 550 points, and waits. It then fires one
	/// bullet from the enemy's position and calls BossShot.
	/// </summary>
	IEnumerator EnemyBullet(Enemy bullet, float angle, float speed)
	{
		// 赤丸は向かない
		bullet.transform.rotation = Quaternion.Euler(0f, 0f, -(angle + 90f));

		// 弾幕
		bullet.SetPoint(550);
		bullet.SetSize(4f);

		// Waits until the enemy's points run out or endFlag is raised.
		while(bullet.nowPoint > 0 && endFlag == false)
		{
			yield return null;

			while(allManager.pauseFlag == true)
			{
				yield return null;
			}
		}

		// 中央に集め終わっていたら外側に向かって撃つ
		if(endFlag == true)
		{
					// Same angle with negated speed, so this bullet travels the opposite way from
					// the one in the other branch.
					stage.CreateBullet
					(
						bullet.GetPositionX(),
						bullet.GetPositionY(),
						-speed,
						angle,
						8,
						6,
						0,
						3
					);
		}
		// まだだったら内側に寄っていく
		else
		{
			stage.CreateBullet
			(
				bullet.GetPositionX(),
				bullet.GetPositionY(),
				speed,
				angle,
				8,
				6,
				0,
				3
			);
		}

		bullet.BossShot();
	}
}
