// Stands in for the FairyGUI library: GameStateMachineComponent.cs names the namespace and calls nothing in it.
namespace FairyGUI
{
}
