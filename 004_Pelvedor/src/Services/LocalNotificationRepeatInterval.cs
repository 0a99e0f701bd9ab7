/*
 * How often a local notification repeats, from never up to yearly.
 */
using MitaDex;
using Newtonsoft.Json;
using Pelvedor;

namespace Pelvedor.Services {
    internal enum LocalNotificationRepeatInterval
    {
        None,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }
}
