/// <summary>
/// A component with one instance for the whole game, reached through GlobalBehaviour.Instance.
/// </summary>
public interface IGlobal
{
    bool Inited { get; set; }
}
