// BT.cs imports this namespace; nothing in the game declares anything in it.
namespace FSM
{
}
