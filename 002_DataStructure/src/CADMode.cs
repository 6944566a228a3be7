/*
 * Members take implicit values from 0 in declaration order, so removing or reordering one
 * renumbers every member after it.
 */
namespace DataStructure
{
    /// <summary>
    /// The CAD host and version the program is attached to.
    /// </summary>
    public enum CADMode
    {
        LifeCADBricscad17x64,
        LifeCADBricscad16x64,
        LifeCADBricscad15x64,
        LifeCADBricscad15,
        LifeCADBricscad14x64,
        LifeCADBricscad9,
        LifeCADBricscad10,
        LifeCADBricscad11,
        LifeCADAutocad2018,
        LifeCADAutocad2017,
        LifeCADAutocad2015,
        LifeCADAutocad2014,
        LifeCADAutocad2014en,
        LifeCADAutocad2010_2013,
        LifeCADAutocadLT,
        /// <summary>
        /// Declared after LifeCADAutocadLT, so this is 15 while LifeCADAutocad2018 is 8; the values
        /// do not follow version order.
        /// </summary>
        LifeCADAutocad2022,
        LifeCADAutocad2023,
        LifeCADAutocad2025,
        TallaRio,
        LifeCADgscad21x64,
        LifeCADgscad22x64,
        LifeCADgscad23x64,
        LifeCADgscad24x64,
        SynoTro
    }

}
