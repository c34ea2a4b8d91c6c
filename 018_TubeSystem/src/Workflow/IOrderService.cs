/*
 * Declares a service contract for a set of orders: the current order, an order list, a settable
 * current roll ticket, and an OrderChanged event that carries an IOrder.
 */
using System;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem.Workflow.NetCounters;

namespace TubeSystem.Workflow
{
  public interface IOrderService
  {
    event Action<IOrder> OrderChanged;

    IOrder Current { get; }

    bool HasOrders { get; }

    bool IsReady { get; }

    IOrder[] Orders { get; }

    IRollTicket CurrentRollTicket { get; set; }

    /// <summary>
    /// Callers that leave out storeCurrent pass true.
    /// </summary>
    void Change(string orderID, bool storeCurrent = true);

    Order FindOrder(string orderID);

    void FinishRoll();

    void GenerateNewRollTicket();

    void Reset();

    void NameProductionRoll(NameRollRequest request);

    void UpdateRepeatConfig(bool settingsChanged);

    bool CanChangeOrder();
  }
}
