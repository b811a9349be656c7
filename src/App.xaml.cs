using System.Windows;
namespace PellaDor;
public partial class App : Application { }
