/*
 * Adds measurement results per repeat and can clear the counter, on top of the read side.
 */
namespace TubeContracts.Inspection.RollCounter
{
	public interface IRollCounterWrite : IRollCounterRead, IRollCounterObjectQueries
	{
		void AddMeasurementResults(IMeasurementResult[] results, int repeatID);
		void Clear(); 
	}
}
