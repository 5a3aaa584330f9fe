/// <summary>
/// Items bought in the store and used up on a run. The value indexes the picker's lists and
/// selection flags and names the saved count (Consumable_&lt;n&gt;_Count); values 0 to 3 are the start
/// shoes in _Global.ShoeTypes order, 4 and 5 the head starts, and all but Revive are used at the start.
/// </summary>
public enum Consumable {
	StartDoubleVote,
	StartMagnet,
	StartTripleShield,
	StartDoubleJump,
	HeadStart,
	SuperHeadStart,
	Revive
}
