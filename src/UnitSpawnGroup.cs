// Unit count shared by the spawn notes started between groupopen and groupclose.
public class UnitSpawnGroup
{
	bool mIsOpen;
	int mUnitSpawnCount;

	// While open, every note of the group counts as still playing.
	public bool aIsOpen
	{
		get {return mIsOpen;}
		set {mIsOpen = value;}
	}

	// A unit was spawned: +1, returns the new count.
	public int IncreaseUnitSpawnCount()
	{
		return ++mUnitSpawnCount;
	}

	// An enemy was defeated: -1, returns the new count.
	public int DecreaseUnitSpawnCount()
	{
		return --mUnitSpawnCount;
	}
}
