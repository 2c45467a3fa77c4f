/*
 * Calls UseSpell(4 + rank) and fires rings of large bullets aimed at the player while the enemy
 * repositions. DanmakuMain counts frames: a move at 10, a ring that later spins one way at 130 -
 * rank*20, and a ring spinning the other way at 250 - rank*40, after which the counter restarts.
 * Each ring is a set of Shoot calls spread evenly from the aimed angle. Shoot stacks 6 + rank
 * bullets at one point and hands each to its own BulletControll coroutine. BulletControll drives
 * speed and turning through the bullet's setters until the bullet is deleted or its cycles end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弾幕その4
/// </summary>
public class Danmaku04 : Danmaku
{
	float enemyX;
	float enemyY;

    protected override IEnumerator DanmakuMain()
    {
		yield return null;

		player = stage.player;

		enemy.UseSpell(4 + rank);
		enemy.SetMaxPoint(7500);
		enemy.SetPoint(7500);
		stage.SetTime(48f);

		enemy.MoveToPosition
		(
			223f,
			123f,
			60
		);

		// Waits 60 unpaused frames, matching the move, before the enemy can be damaged.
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
		int mainFrame = 100;

		bool upFlag = false;
		if(Random(0f, 2.0f) > 1.0f)
		{
			upFlag = true;
		}

		// 弾の数
		int number = 9 + rank * 2;

		// The counter starts at 100. Ranks 2 and 3, whose spinning ring falls at 90 or 70, skip it
		// on the first pass and open with the plain ring 70 or 30 frames in. Ranks 0 and 1 see the
		// spinning ring 30 or 10 frames in.
		while(true)
		{
			// 移動位置を変えて撃つ
			if(mainFrame == 10)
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

				float x = enemyX + 60f * Cos(addAngle);
				float y = enemyY + 40f * Sin(addAngle);

				x = Mathf.Min(Mathf.Max(x, 44f), 403f);
				y = Mathf.Min(Mathf.Max(y, 44f), 451f);

				enemy.MoveToPosition(x, y, 60);
			}
			// 大玉を回転しながら発射
			else if(mainFrame == 130 - rank * 20)
			{
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();
				float playerY = player.GetPositionY();

				float angle = Atan2(playerY - enemyY, playerX - enemyX);

				// At rank 0 there are 9 spokes 40 degrees apart, and the first is aimed at the
				// player.
				for(int i = 0; i < number; i++)
				{
					Shoot(angle, 6 + rank, true);
					angle += 360f / number;
				}
			}
			// 大玉を発射
			else if(mainFrame >= 250 - rank * 40)
			{
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();
				float playerY = player.GetPositionY();

				float angle = Atan2(playerY - enemyY, playerX - enemyX);

				for(int i = 0; i < number; i++)
				{
					Shoot(angle, 6 + rank, false);
					angle += 360f / number;
				}

				mainFrame = 0;
			}

			mainFrame++;
			yield return null;

			// 一時停止中の動作
			while(allManager.pauseFlag == true)
			{
				yield return null;
			}
		}
	}

	// みんなが知っているやつ
	void Shoot(float angle, int number, bool direction)
	{
		float fromX = enemy.GetPositionX() + 24f * Cos(angle);
		float fromY = enemy.GetPositionY() + 24f * Sin(angle);

		// Each bullet in the stack gets a seventh CreateBullet argument of count*3 + 1 (1, 4, 7,
		// ...) and a layer of 60 - count, so no two bullets share a layer.
		for(int count = 0; count < number; count++)
		{
			StartCoroutine
			(
				BulletControll
				(
					stage.CreateBullet
					(
						fromX,
						fromY,
						2f,
						angle,
						7,
						6,
						count * 3 + 1,
						3
					).GetComponent<Bullet_Enemy>(),

					direction,
					60 - count
				)
			);
		}

		allManager.soundController.PlaySoundEffect(4);
	}

	// 回転挙動をつける
	IEnumerator BulletControll(Bullet_Enemy bullet, bool direction, int layer)
	{
		// Waits until bullet.wait reaches 0, then runs 1 + rank cycles. Each cycle pauses 30 -
		// rank*2 frames, spins with acceleration off for |360/angularVelocity| - 1 frames (rank 0:
		// 360/3 - 1 = 119), then stops spinning and resumes accelerating.
		float angularVelocity = 3 + rank;	// 回転速度
		float maxSpeed = 3;					// 弾の速度


		// 弾のレイヤーを上げて回転のパターンを出す
		bullet.SetLayer(layer);

		// 加速をつける
		bullet.SetAcceleration(0.008f);
		bullet.SetMaxSpeed(maxSpeed);

		// 回転の向きを反転させる
		if(direction == false)
		{
			// When direction is false the spin is reversed. The frame count below uses the
			// absolute value, so the wait is the same either way.
			angularVelocity *= -1;
		}

		// 回転が止まるまでの待機
		float number = Mathf.Abs(360f / angularVelocity) - 1;

		// 出現待機中
		while(bullet.wait > 0)
		{
			yield return null;

			// 一時停止中の動作
			while(allManager.pauseFlag == true)
			{
				yield return null;
			}
		}

		// Both inner waits end the coroutine as soon as deletedFlag is set.
		for(int count = 0; count < (1 + rank); count++)
		{
			// ここから回転をつける
			for(int i = 0; i < 30 - rank * 2; i++)
			{
				yield return null;

				// 一時停止中の動作
				while(allManager.pauseFlag == true)
				{
					yield return null;
				}

				// 弾が消える
				if(bullet.deletedFlag == true)
				{
					yield break;
				}
			}

			// 回転を開始
			bullet.SetAngularVelocity(angularVelocity);

			// 加速度を切る
			bullet.SetAcceleration(0f);

			// 回転の終了まで待つ
			for(int i = 0; i < number; i++)
			{
				yield return null;

				// 一時停止中の動作
				while(allManager.pauseFlag == true)
				{
					yield return null;
				}

				// 弾が消える
				if(bullet.deletedFlag == true)
				{
					yield break;
				}
			}

			// 回転を止める
			bullet.SetAngularVelocity(0f);

			// 加速再開
			bullet.SetAcceleration(0.008f);

			// 最高速度を上げる
			bullet.SetMaxSpeed(maxSpeed);
			// The increment comes after the call, so the first cycle re-applies 3 and later cycles
			// raise the cap to 4, 5 and so on.
			maxSpeed += 1;
		}
	}
}
