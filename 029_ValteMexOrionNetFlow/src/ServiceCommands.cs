/*
 * Service control codes 128 to 130 for stopping, restarting and checking workers.
 */
namespace ValteMex.Orion.NetFlow
{
    internal enum ServiceCommands
    {
        StopWorkers = 128,
        RestartWorkers = 129,
        CheckWorkers = 130
    }
}
