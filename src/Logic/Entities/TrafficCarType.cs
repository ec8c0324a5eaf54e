namespace MotorHeat.Logic.Entities
{
    /// <summary>
    /// An enumeration of all possible cars in traffic
    /// </summary>
    enum TrafficCarType
    {
        BMW,
        Van,
        Pickup,
        /// <summary>
        /// Count must stay last; TrafficItem casts the type to a model index.
        /// </summary>
        Count
    }
}
