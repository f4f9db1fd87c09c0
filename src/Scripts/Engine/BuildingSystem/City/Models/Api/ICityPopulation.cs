/*
 * City population queries that return total apartments and total population as ints.
 */
namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
    public interface ICityPopulation
    {
	    int GetTotalApartments();
	    int GetTotalCityPopulation();
    }
}
