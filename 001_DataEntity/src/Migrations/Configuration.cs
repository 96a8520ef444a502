/*
 * Configures Entity Framework migrations for SkladContext, with schema changes applied only
 * through explicit migrations, and seeds three measurement units.
 */
namespace DataEntity.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<SkladContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(SkladContext context)
        {
            // AddOrUpdate matches rows by Popis, so running Seed again updates existing units
            // instead of adding duplicates.
            context.MerneJednotky.AddOrUpdate(x => x.Popis, new MernaJednotka { Popis = "ks"},
                new MernaJednotka { Popis = "kg" },  new MernaJednotka { Popis = "m3", });
 
        }
    }
}
