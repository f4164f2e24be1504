// Stands in for the FairyGUI library: GameStateMachineComponentSystems.cs names the namespace and calls nothing in it.
namespace FairyGUI
{
}
