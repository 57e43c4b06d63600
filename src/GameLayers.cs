/// <summary>
/// Physics layer numbers wrapped in GameLayer; Unit.Eat shifts 1 by each Value to build its overlap
/// mask.
/// </summary>
public static class GameLayers
{
    public static readonly GameLayer Unit = new GameLayer(8);
    public static readonly GameLayer Collectible = new GameLayer(9);
}

public class GameLayer
{
    private readonly int m_Value;

    public GameLayer(int value)
    {
        m_Value = value;
    }

    public int Value
    {
        get { return m_Value; }
    }
}
