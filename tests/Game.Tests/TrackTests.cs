using UnityEngine;
using Xunit;

public class TrackTests
{
	[Fact]
	public void A_locomotive_follows_straights_and_a_curve_and_derails_past_the_last_piece()
	{
		Game.Reset();
		Scenes.LevelCamera(Vector3.zero);
		for (int z = 20; z >= 10; z -= 5) Scenes.Rail<Railway_1x1>(0, z, 90);
		Scenes.Rail<Railway_2x2_curve>(2.5f, 2.5f, 0);
		for (int x = 10; x <= 20; x += 5) Scenes.Rail<Railway_1x1>(x, 0, 0);
		TrainMovement train = Scenes.Train(1, 0, 20, -90);

		Assert.True(Game.RunUntil(() => train.transform.position.x > 15, 20));
		Assert.Equal(0, train.descarrilado);
		Assert.InRange(train.transform.position.z, -0.5f, 0.5f);

		Assert.True(Game.RunUntil(() => train.descarrilado == 1, 10));
		Assert.InRange(train.transform.position.x, 20, 30);
		Assert.Equal(0, FrameLoop.Errors);
	}
}
