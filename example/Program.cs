// Plays the installer's part: calls the [CustomAction] method named on the command line with a
// stand-in Session and prints the ActionResult it returns.
using System.Reflection;
using Est4LiteDataBackupOnUpGrade;
using Microsoft.Deployment.WindowsInstaller;

var actions = typeof(Est4LiteDataBackup).GetMethods(BindingFlags.Public | BindingFlags.Static)
    .Where(method => method.GetCustomAttribute<CustomActionAttribute>() != null)
    .ToList();
var action = actions.FirstOrDefault(method => args.Length > 0 && method.Name == args[0]);
if (action == null)
{
    Console.WriteLine("usage: example " + string.Join("|", actions.Select(method => method.Name)));
    return 1;
}

var result = (ActionResult)action.Invoke(null, new object[] { new Session() })!;
Console.WriteLine(result);
return 0;
