using Xunit;
using Xunit.Abstractions;
namespace Tests
{
    public class ScratchTmp : ClientTest
    {
        private readonly ITestOutputHelper _out;
        public ScratchTmp(ITestOutputHelper output) { _out = output; }
        [Fact]
        public void Scratch()
        {
            SignInAsGuest();
            RunUntil(() => false, 2);
            foreach (var line in (System.Environment.GetEnvironmentVariable("SCRATCH") ?? "").Split(';'))
            {
                if (line.Length > 0) { Player.Player.Execute(line); RunUntil(() => false, 1); }
            }
            _out.WriteLine("=========");
            _out.WriteLine(Player.Player.Show());
        }
    }
}
