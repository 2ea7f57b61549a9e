/// <summary>
/// Makes a monster's AIMove: shield monsters take a block in front of the fort; the others walk
/// their path and come at the fort from the side (AI_MOVE_SIMPLE and AI_MOVE_ESCAPE alike).
/// </summary>
public class AIMoveHelp
{
	public static AIMove CreateAIMove(Monster kMonster, int nPathIndex, AI_MOVE_TYPE eAIMoveType) {
		AIMove kAIMove = null;
		if (eAIMoveType == AI_MOVE_TYPE.AI_MOVE_SHIELD) {
			kAIMove = new AIShieldMove();
		}
		else {
			kAIMove = new AISideAttackMove();
		}
		kAIMove.Init(kMonster);
		return kAIMove;
	}
}
