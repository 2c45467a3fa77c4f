/*
 * Calls UseSpell(68 + rank), sets BombBarrier, and runs three timers in DanmakuMain. The timers
 * drive MainShot volleys whose spacing shrinks each time, small aimed rings, and a move every 300
 * frames. MainShot launches four ShotController coroutines per row: two speeds, each mirrored left
 * and right of an aimed offset. ShotController owns one bullet through two decelerate-and-turn
 * passes and snaps it back to its start speed and angle after each. It then replaces that bullet
 * with a slowly turning card bullet. mainFrame and needFrame are class fields declared below the
 * separator, not locals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弾幕その31
/// </summary>
public class Danmaku31 : Danmaku
{
	float enemyX;
	float enemyY;

    protected override IEnumerator DanmakuMain()
    {
		yield return null;

		player = stage.player;

		enemy.UseSpell(68 + rank);
		enemy.SetMaxPoint(9500);
		enemy.SetPoint(9500);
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

		enemy.BombBarrier = true;

		// 弾の頻度
		int subFrame = -10;
		int moveFrame = 0;

		// 狙弾の間隔
		int angle_difference = 360 / (1 + rank * 2);

		bool upFlag = true;

		// needFrame drops by one after every volley. The first gap is 30 frames, from mainFrame's
		// start of 90, and later gaps run 119, 118 and so on.
		while(true)
		{
			// 大きい弾
			if(mainFrame >= needFrame)
			{
				mainFrame = 0;

				StartCoroutine(MainShot());

				needFrame--;
			}

			// 小さい弾
			if(subFrame >= 70 - rank * 10)
			{
				enemyX = enemy.GetPositionX();
				enemyY = enemy.GetPositionY();

				float playerX = player.GetPositionX();
				float playerY = player.GetPositionY();

				float angle2 = Random(0f, 360f);
				float random2 = Random(16f, 48f);
				float fromX = enemyX + Cos(angle2) * random2;
				float fromY = enemyY + Sin(angle2) * random2;

				float angle = Atan2(playerY - fromY, playerX - fromX);

				// angle_difference is an integer: 360 at rank 0 (one bullet), then 120, 72, and 51
				// at rank 3. The 1 + rank*2 bullets therefore ring around one that is aimed at the
				// player.
				for(int i = 0; i < 1 + rank * 2; i++)
				{
					stage.CreateBullet
					(
						fromX,
						fromY,
						1.4f + rank * 0.3f,
						angle,
						31,
						3,
						3,
						3
					);

					angle += angle_difference;
				}

				allManager.soundController.PlaySoundEffect(4);

				subFrame = 0;
			}

			// 移動位置を変える
			if(moveFrame == 300)
			{
				// moveFrame is reset here, so moves come every 300 frames. upFlag alternates
				// between the 180–360 and 0–180 halves. Within each half, the quadrant that lowers
				// x is used when the enemy is right of the reference, which is the player's x half
				// the time and 223 otherwise.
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
							angle = Random(180, 270);
						}
						else
						{
							angle = Random(270, 360);
						}
					}
					else
					{
						if(enemyX > 223f)
						{
							angle = Random(180, 270);
						}
						else
						{
							angle = Random(270, 360);
						}
					}
				}
				else
				{
					if(Random(0f, 2.0f) > 1.0f)
					{
						if(enemyX > playerX)
						{
							angle = Random(90, 180);
						}
						else
						{
							angle = Random(0, 90);
						}
					}
					else
					{
						if(enemyX > 223f)
						{
							angle = Random(90, 180);
						}
						else
						{
							angle = Random(0, 90);
						}
					}
				}

				upFlag = !upFlag;

				float x = enemyX + 60f * Cos(angle);
				float y = enemyY + 40f * Sin(angle);

				x = Mathf.Min(Mathf.Max(x, 44f), 403f);
				y = Mathf.Min(Mathf.Max(y, 44f), 451f);

				enemy.MoveToPosition(x, y, 60);
				moveFrame = 0;
			}

			mainFrame++;
			subFrame++;
			moveFrame++;
			yield return null;

			// 一時停止中の動作
			while(allManager.pauseFlag == true)
			{
				yield return null;
			}
		}
    }

	//--------------------------------------------------

	int mainFrame = 90;		// 大玉の頻度
	int needFrame = 120;	// 何フレームごとに玉を撃つか変える

	// 玉か赤札と青札を出す
	IEnumerator MainShot()
	{
		float angle = 90 + rank * 3;
		int number = 9 + rank;												// 玉とカードの数
		// At rank 0 number is 9 and the step is 100/7.75 ≈ 12.9, so the offsets run from 90 down
		// to about -13.
		float angle_difference = 100f / (number - 1.25f);					// 角度間隔

		for(int i = 0; i < number; i++)
		{
			// j is both the loop index and the speed, giving speeds 1 and 2. The true direction
			// goes with the negative offset.
			for(int j = 1; j < 3; j++)
			{
				StartCoroutine(ShotController(j, -angle, true));
				StartCoroutine(ShotController(j, angle, false));
			}

			angle -= angle_difference;

			for(int j = 0; j < 6; j++)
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

	// 玉とカードを出す
	IEnumerator ShotController(float speed, float angle, bool direction)
	{
		// Both rates are taken from the raw offset before the aim is added, so the turn scales
		// with the offset. Offset 90 at speed 2 gives acceleration 2/45 and angular velocity 2.
		float acceleration = speed / 45f;
		float angularVelocity = angle / 45f;

		// 自機狙い
		enemyX = enemy.GetPositionX();
		enemyY = enemy.GetPositionY();

		float playerX = player.GetPositionX();
		float playerY = player.GetPositionY();

		float angle2 = Atan2(playerY - enemyY, playerX - enemyX);

		angle += angle2;

		float fromX = enemy.GetPositionX() + 24f * Cos(angle);
		float fromY = enemy.GetPositionY() + 24f * Sin(angle);

		// 生成
		Bullet bullet = stage.CreateBullet
		(
			fromX,
			fromY,
			speed,
			angle,
			14,
			3,
			3,
			2
		);

		allManager.soundController.PlaySoundEffect(4);

		// 徐々に減速しながら回転方向と角度を一般化させる
		for(int j = 0; j < 2; j++)
		{
			// 通常の加速度と回転速度を初期値にする
			bullet.SetMinSpeed(0f);
			bullet.SetAcceleration(-acceleration);
			bullet.SetAngularVelocity(angularVelocity);

			// Speed divided by deceleration is 45 on the first pass and 60 on the second after the
			// 0.75 scaling. The angular velocity is scaled by the same factor, so its product with
			// that ratio stays the same across both passes.
			while(bullet.GetSpeed() > 0f)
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
					// A deleted bullet ends the coroutine, so no card is made for it.
					yield break;
				}
			}

			// 速度変化を止める
			bullet.SetAcceleration(0f);
			bullet.SetAngularVelocity(0f);

			// 最初の状態に戻す
			bullet.SetSpeed(speed);
			bullet.SetAngle(angle);

			acceleration *= 0.75f;
			angularVelocity *= 0.75f;
		}

		// 回転の向きを決める
		if(direction == true)
		{
			angle += 45f;
			angularVelocity = 0.15f;
		}
		else
		{
			angle -= 45f;
			angularVelocity = -0.15f;
		}

		// カードを生成
		fromX = bullet.GetPositionX();
		fromY = bullet.GetPositionY();
		// The position is read before DeleteBullet, so the card appears where the bullet was after
		// its second pass.
		bullet.DeleteBullet();
		bullet = stage.CreateBullet
		(
			fromX,
			fromY,
			2f,
			angle,
			31,
			2,
			3,
			2
		);

		// 速度と回転を設定
		bullet.SetSpeed(2.1f);
		// The card is created at speed 2 and then set to 2.1. It turns by 0.15 in the chosen
		// direction after its heading has been shifted 45 degrees that way.
		bullet.SetAngularVelocity(angularVelocity);
	}
}
