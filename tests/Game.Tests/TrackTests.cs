using UnityEngine;
using Xunit;

// The rules of TrainMovement that every level rests on: a turn sharper than 20 degrees between two steps derails the
// train, and so does running past the last piece.
public class TrackTests
{
	[Fact]
	public void A_train_derails_on_a_sharp_turn_and_past_the_last_piece()
	{
		Game.Reset();
		Scenes.LevelCamera(Vector3.zero);
		// Both runs meet at the origin at a right angle, well past the 20-degree limit, so the
		// turning train must derail there.
		for (int z = 20; z >= 5; z -= 5) Scenes.Rail<Railway_1x1>(0, z, 90);
		for (int x = 0; x <= 15; x += 5) Scenes.Rail<Railway_1x1>(x, 0, 0);
		for (int x = 30; x <= 40; x += 5) Scenes.Rail<Railway_1x1>(x, 30, 0);
		TrainMovement turning = Scenes.Train(1, 0, 20, -90);
		TrainMovement straight = Scenes.Train(2, 30, 30, 0);

		Assert.True(Game.RunUntil(() => turning.descarrilado == 1, 10));
		Assert.InRange(turning.transform.position.z, -1, 5);
		Assert.InRange(turning.transform.position.x, -1, 5);

		Assert.True(Game.RunUntil(() => straight.descarrilado == 1, 10));
		// Its last piece sits at x 40.
		Assert.InRange(straight.transform.position.x, 40, 50);
		Assert.Equal(0, FrameLoop.Errors);
	}
}
