/*
 * Request/response operations on orders, positions, rolls, splices and system states, plus an
 * inspection notification event and checks for the press or rewinder role.
 */
using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IQLinkConnectService
    {
        bool IsPress();
        bool IsRewinder();

        AddOrderResponse AddOrder(AddOrderRequest request);

        AddOrderPositionResponse AddOrderPosition(AddOrderPositionRequest request);

        SpliceResponse Splice(SpliceRequest request);

        /// <summary>
        /// Takes and returns SystemStates directly instead of separate request and response types.
        /// </summary>
        SystemStates ChangeSystemState(SystemStates request);

        NameRollResponse NameRoll(NameRollRequest request);

        GetOrderResponse GetOrder(GetOrderRequest request);
        GetOrderResponse GetCurrentOrder();
        LoadRollResponse LoadRoll(LoadRollRequest request);

        event Action<ConnectNotificationBase> InspectionEvent;
    }
}
