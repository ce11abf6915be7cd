/// <summary>
/// One track of a UI character's dialogue animation set: the Spine animation name and whether it
/// loops.
/// </summary>
public class SpineUIAnimationData
{
    public string Name { get; private set; }
    public bool Loop { get; private set; }

    public SpineUIAnimationData(string name, bool loop)
    {
        Name = name;
        Loop = loop;
    }

    public override string ToString()
    {
        return string.Format("[{0}{1}]", Name, Loop ? " loop" : string.Empty);
    }
}
