/// <summary>
/// Makes this buildable available only after the Christmas gift quest has been completed.
/// </summary>
public class ChristmasTree : Buildable
{
	public override bool IsAvailable()
	{
		return Game.Instance.quest.isCompleted(Quest.Id.findChristmasGifts);
	}
}
