/*
 * Parameterless void delegate types, one of them for refresh notifications.
 */
namespace autodeploy
{
   public delegate void SetNoArgsDelegate();

   public delegate void RefreshMessageEventHandler();
}
