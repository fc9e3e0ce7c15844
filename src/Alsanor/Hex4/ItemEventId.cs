namespace Alsanor.Hex4
{
	// see board model
	public enum ItemEventId
	{
		Idle,
		Hint,
		Triggered,
		Dissolve,
		Activated,
		HitpointsChanged,
		Score,
		Bounce,
		LastHurrah,
		Initial,
		Swapping,
		Spawning,
		Deactivated,
		Merge,
		/// <summary>
		/// Merge is 13 and Remove is pinned to 15, so 14 is unused. Appear becomes 16 and each
		/// later member counts on from there.
		/// </summary>
		Remove = 15,
        Appear,
		Flying, // for flying bird
		Selected, // for selected obstacle
		Hit, // for magicLaserShooter
		Burst,// for magicSeatle
		Throw,//for baseballMachine
		Climb,// for twinBee
		UpdateColor,
		SetColorCount,
		ActivateColor,
		SpiralIn,// for flyManA
		Update,//for dark_yellow
		RowBurst,// for dark_yellow
		SwapActive,// for catBeeA/B, swap between the two bee
		SwapPassive,
		Rotate, //for blackCatA
		ElectricBolt,//for spaceCatA
		Copy,//for spaceCatA

        //tiki_dance
        Score_More_1,
        Clamp,
        Score_More_2,
        Score_More_3,
        Bullet_Dissolve,
        Bullet_Hit,

        //gglila
        Spider_Move,
        Pipe_Move,
        Pipe_Out,
        Pipe_In,
        Bomb_Idle,
        Switch_in,

        UpdateWheelRemainColors,// for blackCatB
        Bomb_Standby,//for bomb blessing
        DelayShowCream,
        SwappingInter,
        SwappingRevert,
        FieldSelectedClicked,
        FieldDeselected
	}
}
