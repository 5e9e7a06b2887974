// Host: starts the game at its menu and plays the commands read from standard input.
string line;
Host.Start();
while ((line = System.Console.ReadLine()) != null)
{
    System.Console.WriteLine("> " + line);
    Host.Run(line);
}
