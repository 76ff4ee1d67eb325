/// <summary>
/// After the assault nodes, adds wave spawn nodes, then takes every target node out of wave status
/// and out of wave_nodes.
/// </summary>
public class LevelData_StandardAssaultWave : LevelData_StandardAssault {
  protected override void CreateNodes (LevelConfigeration conf) {
    base.CreateNodes (conf);

    DoWaveNodes_Standard (GetNodeByType (MapEdPointType.X_WAVE));
    foreach (var tar in target_nodes) {
      tar.is_wave_node = false;
      wave_nodes.Remove (tar);
    }
  }
}
