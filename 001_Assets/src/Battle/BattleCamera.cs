// The battle's camera: frames the current wave.
public class BattleCamera
{
	public void FrameBattleWave()
	{
	}
}
