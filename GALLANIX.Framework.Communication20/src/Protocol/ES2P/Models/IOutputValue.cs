namespace GALLANIX.Framework.Communication20.Protocol.ES2P.Models
{
    /// <summary>
    /// Marker of the values a sensor returns to the RO command
    /// </summary>
    public interface IOutputValue
    {
    }
}
