/*
 * Loads the shipped stage CSVs into a fresh StageControl after seeding the selected stage and its
 * saved death line, then reads the rows grouped by line number.
 */
using UnityEngine;
using Xunit;

/// <summary>StageControl.LoadDataCSV on the shipped stage files.</summary>
public class StageDataTests : GameTest {

	static StageControl Load(int stage, float deathLine) {
		JumpGameSceneManager._selectStage = stage;
		PlayerPrefs.SetFloat("stage_last_death_prefs" + stage, deathLine);
		var control = new GameObject("StageControl").AddComponent<StageControl>();
		control.LoadDataCSV("stage" + stage);
		return control;
	}

	static bool HasLabel(StageControl control, int line) {
		var rows = control.GetStageData(line);
		return rows != null && rows.Exists(r => r[1] == "3");
	}

	[Fact]
	public void RowsAreGroupedByLineAndBlankLinesSkipped() {
		var control = Load(0, 0f);
		Assert.Equal(2, control.GetStageData(5).Count);
		Assert.Single(control.GetStageData(20));
		Assert.Equal("2", control.GetStageData(20)[0][2]);
		Assert.Null(control.GetStageData(21));
		Assert.Equal(0f, control.GetStageCurrentRate());
	}

	[Fact]
	public void RestartLabelGoesTenLinesBeforeTheDeathLineElseElevenOrTwelve() {
		// A death line of 25 puts the label on 15, one of 20 puts it on 9, and 32 on stage 0 puts
		// it on 20; 33 and 10 give no label.
		Assert.True(HasLabel(Load(1, 25f), 15));
		Assert.True(HasLabel(Load(1, 20f), 9));
		Assert.True(HasLabel(Load(0, 32f), 20));
		var none = Load(0, 33f);
		for (int line = 0; line <= 23; line++) Assert.False(HasLabel(none, line));
		Assert.False(HasLabel(Load(0, 10f), 0));
	}
}
