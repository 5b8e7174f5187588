namespace Torbelio.Controls.Base.Efficiency
{
}
