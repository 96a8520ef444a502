namespace DataEntity.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class PH_004_Prejmenovani : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PH_004_Prejmenovani));
        
        string IMigrationMetadata.Id
        {
            get { return "201710250726280_PH_004_Prejmenovani"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            RenameTable("dbo.MernaJednotkas", "MerneJednotky");
            DropForeignKey("dbo.Materialy", "MernaJednotka_MernaJednotkaId", "dbo.MernaJednotkas");
            DropIndex("dbo.Materialy", new[] { "MernaJednotka_MernaJednotkaId" });
            RenameColumn(table: "dbo.Materialy", name: "MernaJednotka_MernaJednotkaId", newName: "MernaJednotkaId");
            Sql("IF EXISTS (SELECT 1 FROM dbo.Materialy WHERE MernaJednotkaId IS NULL) BEGIN INSERT INTO dbo.MerneJednotky (Nazev) VALUES (NULL); UPDATE dbo.Materialy SET MernaJednotkaId = SCOPE_IDENTITY() WHERE MernaJednotkaId IS NULL END");
            AlterColumn("dbo.Materialy", "MernaJednotkaId", c => c.Int(nullable: false));
            CreateIndex("dbo.Materialy", "MernaJednotkaId");
            AddForeignKey("dbo.Materialy", "MernaJednotkaId", "dbo.MerneJednotky", "MernaJednotkaId", cascadeDelete: true);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Materialy", "MernaJednotkaId", "dbo.MerneJednotky");
            DropIndex("dbo.Materialy", new[] { "MernaJednotkaId" });
            AlterColumn("dbo.Materialy", "MernaJednotkaId", c => c.Int());
            RenameColumn(table: "dbo.Materialy", name: "MernaJednotkaId", newName: "MernaJednotka_MernaJednotkaId");
            CreateIndex("dbo.Materialy", "MernaJednotka_MernaJednotkaId");
            AddForeignKey("dbo.Materialy", "MernaJednotka_MernaJednotkaId", "dbo.MernaJednotkas", "MernaJednotkaId");
            RenameTable("dbo.MerneJednotky", "MernaJednotkas");
        }
    }
}
