/// <summary>
/// A scene module reached through ModuleBase.Instance.
/// </summary>
public interface IModuleBase
{
    void ForceInstance();
}
