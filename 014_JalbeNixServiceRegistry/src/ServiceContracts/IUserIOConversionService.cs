/*
 * Converts between text typed in the user's unit and millimetres or metres, with a default value
 * for input, and raises an event when the user's format changes.
 */
using System;
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IUserIOConversionService : IInitializableService
    {
        event Action UserFormatChanged;
        double UserToMM(string textInput, double defaultValue = 0);
        string MMToUser(double value, string format = null);
        double UserToM(string textInput, double defaultValue = 0);
        string MToUser(double value, string format = null);
        string UserUnitMM { get; }
        string UserUnitM { get; }


    }
}
