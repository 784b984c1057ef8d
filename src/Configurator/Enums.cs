namespace Configurator
{
    /// <summary>Fleet ship class in the configurator model.</summary>
    public enum ShipClass
    {
        NONE,
        VOID,
        ARCANE,
        INFERNAL
    }

    /// <summary>Technology stat kind in the configurator model (only the type is used).</summary>
    public enum Technologiestats
    {
    }
}
