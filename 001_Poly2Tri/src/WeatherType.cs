/// <summary>
/// Five weather kinds, numbered 0 to 4 in declaration order.
/// </summary>
public enum WeatherType
{
	Sunny,
	Rainy,
	Snowy,
	hot,
	Windy,
}
