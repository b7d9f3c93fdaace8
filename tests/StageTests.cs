using System.Collections.Generic;
using devpotLib;
using Xunit;

public class StageTests : GameTest
{
	bool Shown<T>() where T : FrameBase { T f = Frame<T>(); return f != null && f.IsActive(); }

	[Fact]
	public void EveryStageClearsFromItsTileByHoldingRight()
	{
		StartToLobby();
		CloseStartModals();
		List<StageTableData> stages = MgrTable.GetList<StageTableData>();
		for (int stage = 0; stage < stages.Count; stage++)
		{
			// the wait lets the stage load before right is held
			Run("tap " + Tile(stage), "wait 0.5", "touch right");
			Assert.True(Until(Shown<FrameModalGameClear>, 15), stages[stage].fileName + " did not clear");
			// released before the next stage, so the hold does not carry over
			Run("release");
			// the clear screen (and the review request after some stages) close back to the lobby
			for (int i = 0; i < 3 && !Shown<FrameMainLobby>(); i++) Run("key Escape", "wait 0.5");
			Assert.True(Shown<FrameMainLobby>());
		}
	}
}
