// The start (issue: host): placeholder until the host issue fills it.
public static class Program
{
    public static void Main(string[] args) { }
}
