/*
 * Scatters objects over terrains row by row, and converts terrains into meshes with computed
 * normals. generate_object walks a prelayer's area from its top row downwards, a few rows per
 * call. For each grid point it picks the terrain underneath, runs each layer's filters, uses the
 * result as a placement chance, and builds position, rotation and scale for the chosen object. An
 * object that owns an active prelayer pushes it onto prelayer_stack and hands scanning to it; a
 * finished child pops back so the parent resumes from its saved point. convert_terrains_to_mesh
 * builds one mesh per terrain through convert_terrain_to_mesh, then fills normals and tangents
 * with calc_normal for inner vertices and the border methods for edges, which read neighbor
 * terrains' vertices.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour
{
	/// <summary>
	/// Processes up to generate_speed+1 rows of prelayer3 per call and returns a code: 1 when the
	/// batch is done and rows remain, 2 when the area is exhausted (after popping to the parent
	/// prelayer or finishing the terrain), and 3 after pushing a child prelayer for a placed
	/// object. Progress lives in prelayer3.y, counter_y, x and break_x_value, so repeated calls
	/// continue where the last one stopped.
	/// </summary>
	public virtual int generate_object(prelayer_class prelayer3)
	{
		//auto settings
		frames = 1/(Time.realtimeSinceStartup - auto_speed_time);
		auto_speed_time = Time.realtimeSinceStartup;

		break_x = false;
		row_object_count = 0;
		// counter_y walks down from y. With y 100, step.y 10 and generate_speed 2, the loop covers
		// rows 100, 90 and 80, and the decrement after the loop moves y to 70 for the next call.
		prelayer3.counter_y = prelayer3.y;
		while (prelayer3.counter_y >= prelayer3.y - generate_speed * prelayer.prearea.step.y)
		{
			generate_call_time = Time.realtimeSinceStartup;
			var row = prelayer3.counter_y;
			// Below the bottom of the area, so this prelayer is finished.
			if (prelayer3.counter_y < prelayer3.prearea.area.yMin)
			{
				// A child prelayer is done: drop it and make the prelayer now on top of the stack
				// current again; the parent continues from the y and break_x_value it saved before
				// the push.
				if (prelayer_stack.Count > 1)
				{
					prelayer_stack.RemoveAt(prelayer_stack.Count-1);
					prelayer = prelayers[prelayer_stack[prelayer_stack.Count-1]];
					generate_error = false;
					return 2;
				}
				
				// World mode covers all terrains in one pass, so generation ends here and every
				// terrain gets terrain_apply.
				if (generate_world_mode)
				{
					generate = false;
					foreach (var terrain in terrains) 
				   	terrain_apply(terrain);
				}
				generate_time = Time.realtimeSinceStartup - generate_time_start;
				
				// Otherwise move on to the next terrain; when find_terrain(false) reports none,
				// generation is marked done.
				if (generate) 
				{
				   prelayer3.count_terrain ++;
				   if (find_terrain(false)) 
				   {
				   	preterrain = terrains[prelayer3.count_terrain];
					generate_terrain_start();
				   }
				   else
				   {
				   	generate = false;
				   	generateDone = true;
				   }
				}
				generate_error = false;
				return 2;
			}
				
			// Flags each terrain whose rect contains this row at the terrain's own prearea.area.x.
			// This runs only in world mode or for child prelayers (index above 0).
			if (generate_world_mode || prelayer3.index > 0)
			{
				for (var i=0; i < terrains.Count; i++)
				{
					if (terrains[i].rect.Contains(new Vector2(terrains[i].prearea.area.x, row)))
						terrains[i].on_row = true;
					else terrains[i].on_row = false;
				}
			}
			// A resumed row starts just after the point where a child prelayer was pushed;
			// break_x_value is that offset from area.x.
			prelayer3.x = prelayer3.prearea.area.x + prelayer3.break_x_value;
			for (; prelayer3.x <= prelayer3.prearea.area.xMax; prelayer3.x += prelayer3.prearea.step.x) 
			{
				var break_x1 = prelayer3.x;
				var break_y1 = prelayer3.counter_y;
			   
				
				if (generate_world_mode || prelayer3.index > 0)
				{
					// found starts true and turns false once a terrain contains the point, so true
					// means no terrain and the point is skipped. The first matching terrain
					// becomes preterrain.
					var found = true;
					for (var i=0; i < terrains.Count; i++)
	 	     			if (terrains[i].rect.Contains(new Vector2(break_x1, break_y1)))
	 				{
	 						found = false;
							preterrain = terrains[i];
							break;
					}
					
					if(found) 
					{
						continue;
					}
				
					// Rotated areas turn the grid point about the area center by rotation.y, after
					// the terrain lookup.
					if (prelayer3.prearea.rotation_active) 
					{
						var rotated = calc_rotation_pixel(break_x1, break_y1, prelayer3.prearea.center.x, prelayer3.prearea.center.y, prelayer3.prearea.rotation.y);
						break_x1 = rotated.x;
						break_y1 = rotated.y;
					}
				}
					
				// Point relative to the terrain's corner in world units. The _rot pair gets the
				// same values and is what the later sampling uses.
				local_x = break_x1 - preterrain.rect.x;
				local_y = break_y1 - preterrain.rect.y;
				local_x_rot = break_x1 - preterrain.rect.x;
				local_y_rot = break_y1 - preterrain.rect.y;
				
				
				// Slope and height at the point, each scaled and offset by the global settings.
				// The height sample index divides the local position by heightmap_conversion, and
				// dividing by size.y gives 0..1 before strength and level are applied.
				if (settings.showTerrains)
				{
					degree = calc_terrain_angle(preterrain, local_x_rot, local_y_rot, settings.smooth_angle) * settings.global_degree_strength + settings.global_degree_level;
					height = (preterrain.terrain.terrainData.GetHeight((int)(local_x_rot/preterrain.heightmap_conversion.x), (int)(local_y_rot/preterrain.heightmap_conversion.y))/preterrain.size.y) * settings.global_height_strength + settings.global_height_level;
				}
				random_range = Random.Range(0f, 1000f);
				
				for (var i=0; i < prelayer3.layer.Count; i++)
				{
					current_layer = prelayer3.layer[i];
				
					// Reset for each layer before its filters run, so results from the previous
					// layer's filters don't carry over.
					filter_value = 0;
					filter_strength = 1;
					layer_x = local_x_rot;
					layer_y = local_y_rot;
				
					for (var j=0; j< current_layer.prefilter.filter_index.Count; j++)
						calc_filter_value(filter[current_layer.prefilter.filter_index[j]], break_y1, break_x1);
					if (subfilter_value*current_layer.strength*filter_strength <= 0) continue;					//if no color or alpha, calculate next layer
				
					// The curve maps filter_value to a fraction of the object list. For example,
					// 0.5 with 4 objects picks index 2, and 1 picks the last object.
					var prototype_id = Mathf.Min((int)(current_layer.object_output.object_value.curve.Evaluate(filter_value) * current_layer.object_output.@object.Count), current_layer.object_output.@object.Count - 1);
				   object_class object1 = current_layer.object_output.@object[prototype_id];
					// Reseeding from the point coordinates and layer index makes the following
					// draws repeat for the same point and layer. For example x 3, y 4, layer 0
					// gives seed 12. A point on an axis, say x 0, y 5, layer 1, uses 6*1+20000000
					// = 20000006, so a zero factor doesn't collapse the seed to 0.
					if (break_y1 == 0 || break_x1 == 0)
					   UnityEngine.Random.seed = (int)((break_y1+1)* (break_x1+1)+10000000 * (i+1));
					else   UnityEngine.Random.seed = (int)(break_y1 * break_x1 * (i+1));
					random_range2 = Random.Range(0, 1f);
					// The product of filter result, layer strength and filter strength acts as a
					// placement chance: 0.3 places on about 30% of points.
					if (random_range2 > subfilter_value*current_layer.strength*filter_strength) continue;
					
					place = true;
					var rotation = Quaternion.identity;
				   position = new Vector3(break_x1, 0, break_y1);
				   // Random offset within position_start..position_end on each axis.
				   // random_position adds up to one grid step either way in x and z.
				   var random_position = new Vector3(Random.Range(object1.position_start.x, object1.position_end.x), Random.Range(object1.position_start.y, object1.position_end.y), Random.Range(object1.position_start.z, object1.position_end.z));
				   if (object1.random_position)
				   {
					   random_position.x += Random.Range(-prelayer3.prearea.step.x, prelayer3.prearea.step.x);
					   random_position.z += Random.Range(-prelayer3.prearea.step.y, prelayer3.prearea.step.y);
				   }
				   position += random_position;
				   
				   
				   if (object1.terrain_rotate) 
				   {
						// The normal is sampled at the offset position. GetInterpolatedNormal
						// takes coordinates normalized to 0..1 over the terrain size.
						var terrain_normal = preterrain.terrain.terrainData.GetInterpolatedNormal((local_x_rot + random_position.x) / preterrain.size.x, (local_y_rot + random_position.z) / preterrain.size.z);
						// Scaling x and z by 2/3 before FromToRotation tilts the object less than
						// the full slope. A normal of (0.6, 0.8, 0) becomes (0.4, 0.8, 0), about
						// 27 degrees instead of 37.
						terrain_normal.x = terrain_normal.x / 3 * 2;
						terrain_normal.z = terrain_normal.z / 3 * 2;
						rotation = Quaternion.FromToRotation(Vector3.up, terrain_normal);		//normal layer placement
					}
				   
				   // Each multiply applies in the object's local frame, so the order is: terrain
				   // tilt, random x, y and z angles, then parent_rotation.
				   rotation *= Quaternion.AngleAxis(Random.Range(object1.rotation_start.x, object1.rotation_end.x), Vector3.right);
				   rotation *= Quaternion.AngleAxis(Random.Range(object1.rotation_start.y, object1.rotation_end.y), Vector3.up);
				   rotation *= Quaternion.AngleAxis(Random.Range(object1.rotation_start.z, object1.rotation_end.z), Vector3.forward);
				   rotation *= Quaternion.Euler(object1.parent_rotation);
	
					if (object1.terrain_height)
					{
						height_interpolated = preterrain.terrain.terrainData.GetInterpolatedHeight((local_x_rot + random_position.x) / preterrain.size.x, (local_y_rot + random_position.z) / preterrain.size.z);
						// GetInterpolatedHeight is relative to the terrain, so the terrain's world
						// y is added. This replaces the y set from the offset above with ground
						// height plus random_position.y.
						position.y = height_interpolated + preterrain.terrain.transform.position.y + random_position.y;
					}
					
					
				   var s_x = object1.scale_end.x - object1.scale_start.x;
				   scale.x = Random.Range(object1.scale_start.x, object1.scale_end.x);
					
				   // xPos is where scale.x fell in its range and drives y and z in proportion. For
				   // example, with x range 1..3 and scale.x 2, xPos is 0.5. With y range 1..5 and
				   // unlink_y 0, y is exactly 3. With unlink_y 0.5, y is drawn from 2.5..3.5,
				   // clamped to 1..5. A fixed x scale (range 0) gives xPos 0.
				   var si = scale.x - object1.scale_start.x;
				   var xPos = s_x != 0 ? si/s_x : 0;
				   
				   var s_y = object1.scale_end.y - object1.scale_start.y;
				   var scale_noise_y = s_y * xPos  - object1.unlink_y * si + object1.scale_start.y;
				   if (scale_noise_y < object1.scale_start.y) scale_noise_y = object1.scale_start.y; 
				   
				   var scale_noise_y1 = s_y * xPos  + object1.unlink_y * si + object1.scale_start.y;
				   if (scale_noise_y1 > object1.scale_end.y) scale_noise_y1 = object1.scale_end.y; 
				   
				   scale.y = Random.Range(scale_noise_y, scale_noise_y1);
				   
				   var s_z = object1.scale_end.z - object1.scale_start.z;
				   var scale_noise_z = s_z * xPos  - object1.unlink_z * si + object1.scale_start.z;
				   if (scale_noise_z < object1.scale_start.z) scale_noise_z = object1.scale_start.z;
				   
				   var scale_noise_z1 = s_z * xPos  + object1.unlink_z * si + object1.scale_start.z;
				   if (scale_noise_z1 > object1.scale_end.z) scale_noise_z1 = object1.scale_end.z;
				   scale.z = Random.Range(scale_noise_z, scale_noise_z1);
			   		
					// Casts a sphere from cast_height above the point along ray_direction. The hit
					// object's layer becomes a bit (layer 8 gives 256), and y snaps to the hit
					// only if that bit is in layerMask.
					if (object1.raycast && Physics.SphereCast(position + new Vector3(0, object1.cast_height, 0), object1.ray_radius, object1.ray_direction, out hit, object1.ray_length))
					{
						layerHit = (int)(Mathf.Pow(2, hit.transform.gameObject.layer));
						if ((layerHit & object1.layerMask) != 0)
							position.y = hit.point.y;
					}
					// Lifts the object by half its scale before the output scale is applied on the
					// next line, so this uses the unmultiplied y.
					if (object1.pivot_center) position.y += scale.y/2;
						
					scale *= current_layer.object_output.scale;
					if (place)
				   {
						object1.placed ++;
						object1.placed_prelayer ++;
						current_layer.object_output.placed ++;
						row_object_count++;
						
						// An object with an active prelayer of its own starts a nested pass: save
						// where this prelayer resumes, push the child and return 3.
						if (object1.prelayer_created && prelayers[object1.prelayer_index].prearea.active)
						{
							set_object_child(object1, rotation.eulerAngles);	
							// The resume point is the next grid point of this row. For example,
							// with area.x 0, step.x 5, x 20 and xMax 30, x becomes 25 and
							// break_x_value 25. Past xMax, the resume moves one row down and
							// starts at area.x.
							prelayer3.x += prelayer3.prearea.step.x;
							prelayer3.y = prelayer3.counter_y;
							if (prelayer3.x <= prelayer.prearea.area.xMax) 
								prelayer3.break_x_value = prelayer3.x - prelayer3.prearea.area.x;
							else 
							{
								prelayer3.y -= prelayer3.prearea.step.y;
								prelayer3.break_x_value = 0;
							}
							
							prelayer_stack.Add(object1.prelayer_index);
							prelayer = prelayers[object1.prelayer_index];
						   // The child's area is its area_old scaled by the object's x and z scale
						   // and offset from the object's position.
						   prelayer.prearea.area.x = position.x + prelayer.prearea.area_old.x * scale.x;
							prelayer.prearea.area.y = position.z + prelayer.prearea.area_old.y * scale.z;
							prelayer.prearea.area.width = prelayer.prearea.area_old.width * scale.x;
							prelayer.prearea.area.height = prelayer.prearea.area_old.height * scale.z;
							
							
						   // rotation.y here is the quaternion component, not an angle. Any
						   // nonzero value turns rotation on and stores the Euler angles.
						   if (rotation.y != 0)
						   {
							   prelayer.prearea.rotation = rotation.eulerAngles;
							   prelayer.prearea.rotation_active = true;
						   }
							// The child step becomes half the diagonal of step_old in both axes:
							// step_old (4, 3) gives 2.5.
							prelayer.prearea.step.y = (Mathf.Sqrt(Mathf.Pow(prelayer.prearea.step_old.x,2) + Mathf.Pow(prelayer.prearea.step_old.y,2)))/2;
							prelayer.prearea.step.x = prelayer.prearea.step.y;
							
							prelayer.prearea.center = new Vector2(position.x, position.z);
							// The child starts scanning at its top row.
							prelayer.y = prelayer.prearea.area.yMax;
							return 3;
							
						}
	            }
				}
			}
			// Only the resumed row starts mid-way; the rows after it start at area.x again.
			prelayer3.break_x_value = 0;
			prelayer3.counter_y -= prelayer.prearea.step.y;
		}
		// Moves the start row past the rows handled in this call, ready for the next call.
		prelayer3.y -= (generate_speed+1) * prelayer.prearea.step.y;
		generate_time = Time.realtimeSinceStartup - generate_time_start;
		return 1;
	}

	/// <summary>
	/// Returns a status string. If any terrain lacks a Terrain or terrainData, or exceeds 129
	/// heightmap resolution, an error comes back before anything is created; otherwise a done
	/// message follows once the meshes are built.
	/// </summary>
	public virtual string convert_terrains_to_mesh()
	{
		GameObject mesh_parent = null;
		List<vertex_class> vertex = new List<vertex_class>();
		int pos;
		int resolution1;
		List<Mesh> sub_mesh = new List<Mesh>();
		int n;
		int m;
		var terrain = terrains[0];
		normal_class normal = null;
		Vector3 space = Vector3.zero;
		for (var j=0; j< terrains.Count; j++)
		{
			if (terrains[j].terrain == null)
				return "All terrains must be assigned";
			if (terrains[j].terrain.terrainData == null)
				return "All terrainData's must be assigned";
			// 129 squared is 16641 vertices, inside a 16-bit mesh index range that 257 squared
			// (66049) would exceed.
			if (terrains[j].terrain.terrainData.heightmapResolution > 129)
				return "Can only convert 33, 65 and 129 heightmap resolution at the moment";
		}
		
		mesh_parent = new GameObject();
		mesh_parent.name = "Terrains Mesh";
		for (var i=0; i< terrains.Count; i++)
		{
			resolution1 = terrains[i].terrain.terrainData.heightmapResolution;
		   // space uses the first terrain's size with this terrain's resolution; only space.x
		   // reaches the normal methods.
		   space.x = terrain.terrain.terrainData.size.x/(resolution1-1);	//amount of 1 grid space
		   space.z = terrain.terrain.terrainData.size.z/(resolution1-1);
		   space.y = terrain.terrain.terrainData.size.y;
			// index lets the border methods find this terrain's vertex list in vertex.
			terrains[i].index = i;
			sub_mesh.Add(convert_terrain_to_mesh(terrains[i], mesh_parent));
			vertex.Add(new vertex_class());
			// Mesh.vertices returns a copy, so vertex holds each terrain's positions for the
			// normal passes.
			vertex[i].vertices = sub_mesh[i].vertices;	//only vertex
		}
		
		Vector3[] normals = new Vector3[sub_mesh[0].vertices.Length];
		Vector4[] tangents = new Vector4[sub_mesh[0].vertices.Length];
		Vector3 size;
		for (var j=0; j< terrains.Count; j++)
		{
			resolution1 = terrains[j].terrain.terrainData.heightmapResolution;
			size = terrains[j].terrain.terrainData.size;
			//row
			for (m = 1; m < resolution1-1; m++)
			{
				//column
				for (n = 1; n < resolution1-1; n++)
				{
					pos = m*resolution1+n;
					normal = calc_normal(space.x, vertex[j], pos, resolution1);
					normals[pos] = normal.normal;
					tangents[pos] = normal.tangent;
				}
			}
			// For the edges, m is a row index for left and right and a column index for top and
			// bottom. Left is index m*resolution and right is m*resolution+resolution-1. Corners
			// skip these two and get only the top or bottom value, which runs for every m.
			for (m = 0; m < resolution1; m++)
			{
				pos = m*resolution1;
				
				if (m > 0 && m < resolution1-1)
				{
					//LEFT
					normal = calc_normal_border_left(terrains[j], space.x, vertex, m, resolution1, size);
					normals[pos] = normal.normal;
					tangents[pos] = normal.tangent;
				}
				//RIGHT
				if (m > 0 && m < resolution1-1)
				{
					normal = calc_normal_border_right(terrains[j], space.x, vertex, m, resolution1, size);
					normals[pos + resolution1-1] = normal.normal;
					tangents[pos + resolution1-1] = normal.tangent;
				}
				
				//Top
				normal = calc_normal_border_top(terrains[j], space.x, vertex, m, resolution1, size);
				// The top row is the last grid row, starting at resolution*(resolution-1); with 33
				// it spans 1056..1088.
				normals[m+resolution1*(resolution1-1)] = normal.normal;
				tangents[m+resolution1*(resolution1-1)] = normal.tangent;
				
				//Bottom
				normal = calc_normal_border_bottom(terrains[j], space.x, vertex, m, resolution1, size);
				normals[m] = normal.normal;
				tangents[m] = normal.tangent;
			}			
			
			sub_mesh[j].normals = normals;
			sub_mesh[j].tangents = tangents;
		}

		return "Converting "+terrains.Count.ToString()+" terrains to meshes done";
	}

	/// <summary>
	/// Builds a mesh for one terrain under parent, or returns null when the terrain or its data is
	/// missing. Vertices sit in terrain-local space, and the new object takes the terrain's world
	/// position.
	/// </summary>
	public virtual Mesh convert_terrain_to_mesh(terrain_class preterrain1, GameObject parent)
	{
		if (preterrain1.terrain == null)
			return null;
		if (preterrain1.terrain.terrainData == null)
			return null;

		//heightmap resolution
		var resolution = preterrain1.terrain.terrainData.heightmapResolution;
      var resolution_square = resolution*resolution;
		
		//create arrays
		Vector3[] vertices = new Vector3[resolution_square];
      var index_vertices = 0;
		Vector2[] uvs = new Vector2[vertices.Length];
      
      //variables
      var space_x = preterrain1.terrain.terrainData.size.x/(resolution-1);	//amount of 1 grid space
		var space_z = preterrain1.terrain.terrainData.size.z/(resolution-1);
      
      //create all vertices and uvs
      int m;
	   int n;
      for (m = 0; m < resolution; m++)
      {
      	for (n = 0; n < resolution; n++)
         {
         	// Row m runs along z and column n along x. GetHeight(n, m) reads the heightmap sample
         	// at that grid point in world height units.
         	vertices[index_vertices] = new Vector3(n * space_x, preterrain1.terrain.terrainData.GetHeight(n,m), m * space_z);
         	// UVs use n/(resolution-1), so the last column reaches 1.
         	uvs[index_vertices++] = new Vector2(n * 1f/(resolution-1), m * 1f/(resolution-1));
         }
      }
      
		int[] indices = new int[vertices.Length * 6];
		var counter = 0;
		int pos;
		for (m = 0; m < resolution-1; m++)
      {
      	for (n = 0; n < resolution-1; n++)
         {
         	// Two triangles per cell. With resolution 33, the first cell (pos 0) gives (1, 0, 33)
         	// and (1, 33, 34).
         	pos = m*resolution+n;
         	indices[counter++] = pos+1;
         	indices[counter++] = pos;
         	indices[counter++] = pos+resolution;
         	indices[counter++] = pos+1;
         	indices[counter++] = pos+resolution;
         	indices[counter++] = pos+resolution+1;
         }
      }
		//create gameobject
		var preterrainParent = new GameObject();
      preterrainParent.transform.position = preterrain1.terrain.transform.position;
      preterrainParent.transform.parent = parent.transform;
		preterrainParent.name = preterrain1.name;

      var mesh1 = new Mesh();
        
		MeshFilter thisMeshFilter = (MeshFilter)preterrainParent.AddComponent(typeof(MeshFilter));
		MeshRenderer thisMeshRenderer = (MeshRenderer)preterrainParent.AddComponent(typeof(MeshRenderer));
		thisMeshRenderer.material = settings.mesh_material;
      thisMeshFilter.mesh = mesh1;

		//assign vertices/uv/triangles to mesh
		mesh1.vertices = vertices;
		mesh1.triangles = indices;
		mesh1.uv = uvs;
		
		return mesh1;
	}

	
	/// <summary>
	/// Normal of an inner vertex: sums cross products of eight pairs of neighbor offsets from
	/// center, normalizes, then negates y. pos must lie at least one row and one column from every
	/// edge, which the caller here ensures by looping over 1..resolution-2.
	/// </summary>
	public virtual normal_class calc_normal(float space, vertex_class vertex, int pos, int resolution)
	{
		var normal = new normal_class();
		Vector3 center = Vector3.zero;
		Vector3 left_top = Vector3.zero;
		Vector3 top = Vector3.zero;
		Vector3 right_top = Vector3.zero;
		Vector3 left = Vector3.zero;
		Vector3 right = Vector3.zero;
		Vector3 right_bottom = Vector3.zero;
		Vector3 bottom = Vector3.zero;
		Vector3 left_bottom = Vector3.zero;
		Vector3 normal1 = Vector3.zero;
	  	Vector4 tangent;
	  	float zLeft;
	  	float zRight;

		center = vertex.vertices[pos];
		left_top = vertex.vertices[pos-resolution-1];
		top = vertex.vertices[pos-resolution];
		right_top = vertex.vertices[pos-resolution+1];
		left = vertex.vertices[pos-1];
		right = vertex.vertices[pos+1];
		right_bottom = vertex.vertices[pos+resolution-1];
		bottom = vertex.vertices[pos+resolution];
		left_bottom = vertex.vertices[pos+resolution+1];
				
		normal1 = Vector3.Cross(left_top - center, top - center);
		normal1 += Vector3.Cross(top - center, right_top - center);
		normal1 += Vector3.Cross(left - center, left_top - center);
		normal1 += Vector3.Cross(right_top - center, right - center);
		normal1 += Vector3.Cross(right_bottom - center, left - center);
		normal1 += Vector3.Cross(right - center, left_bottom - center);
		normal1 += Vector3.Cross(bottom - center, right_bottom - center);
		normal1 += Vector3.Cross(left_bottom - center, bottom - center);
		// Dividing by 8 doesn't change the direction; normalized does the scaling.
		normal1 = (normal1/8f).normalized;
		normal1.y = normal1.y * -1;
		normal.normal = normal1;
		
      
      //tangent calculation
		zLeft = left.y;
		zRight = right.y;
		// Tangent from the left-right height difference, normalized as a 4D vector including w.
		// With space 1 and equal heights it is (-0.707, 0, 0, -0.707).
		tangent = new Vector4(-space, zRight - zLeft, 0, -space);
		normal.tangent = tangent.normalized;
		return normal;
	}
	
	/// <summary>
	/// Normal for column 0 of row y. Left-side samples come from the left neighbor's column
	/// resolution-2, since its last column lies on the shared edge, shifted by -size.x into this
	/// terrain's space. Without a neighbor those three samples are flagged off, every pair using
	/// one is skipped, and ammount counts the rest: 8 pairs with a neighbor, 4 without, so the
	/// divisor is never 0.
	/// </summary>
	public virtual normal_class calc_normal_border_left(terrain_class preterrain1, float space, List<vertex_class> vertex, int y, int resolution, Vector3 size)
	{
		var normal = new normal_class();
		Vector3 center = Vector3.zero;
		Vector3 left_top = Vector3.zero;
		Vector3 top = Vector3.zero;
		Vector3 right_top = Vector3.zero;
		Vector3 left = Vector3.zero;
		Vector3 right = Vector3.zero;
		Vector3 right_bottom = Vector3.zero;
		Vector3 bottom = Vector3.zero;
		Vector3 left_bottom = Vector3.zero;
		Vector3 normal1 = Vector3.zero;

		var left_top_b = true;
		var top_b = true;
		var right_top_b = true;
		var left_b = true;
		var right_bottom_b = true;
		var bottom_b = true;
		var left_bottom_b = true;
	  	Vector4 tangent;
	  	var ammount = 0;
	  	
		center = vertex[preterrain1.index].vertices[y*resolution];
		if (preterrain1.neighbor.left > -1)
		{
			left_top = vertex[preterrain1.neighbor.left].vertices[(resolution-2) + (y-1)*resolution] - new Vector3(size.x, 0, 0);
			left = vertex[preterrain1.neighbor.left].vertices[(resolution-2) + (y)*resolution] - new Vector3(size.x, 0, 0);
			right_bottom = vertex[preterrain1.neighbor.left].vertices[(resolution-2) + (y+1)*resolution] - new Vector3(size.x, 0, 0);
		}
		else
		{
			left_top_b = false;
			left_b = false;
			right_bottom_b = false;
		}
		
		top = vertex[preterrain1.index].vertices[(y-1)*resolution];
		right_top = vertex[preterrain1.index].vertices[1 + (y-1)*resolution];
		right = vertex[preterrain1.index].vertices[1 + (y)*resolution];
		bottom = vertex[preterrain1.index].vertices[(y+1)*resolution];
		left_bottom = vertex[preterrain1.index].vertices[1 + (y+1)*resolution];
		
		if (left_top_b)
      {
			if (top_b)
			{
		//top left center
				normal1 = Vector3.Cross(left_top - center, top - center);
				ammount += 1;
			}
		}
		if (top_b)
		{
			if (right_top_b)
			{
				//top center right
				normal1 += Vector3.Cross(top - center, right_top - center);
				ammount += 1;
			}
		}
		if (left_b)
		{
			if (left_top_b)
			{
				//left top left
				normal1 += Vector3.Cross(left - center, left_top - center);
				ammount += 1;
			}
		}
		if (right_top_b)
		{
      		//right center right top
			normal1 += Vector3.Cross(right_top - center, right - center);
			ammount += 1;
		}
	if (right_bottom_b)
	{
		if (left_b)
		{
      		//left center left bottom
			normal1 += Vector3.Cross(right_bottom - center, left - center);
			ammount += 1;
      }
	}
	if (left_bottom_b)
	{
      		//right center right bottom
		normal1 += Vector3.Cross(right - center, left_bottom - center);
		ammount += 1;
	}
	if (right_bottom_b)
	{
		if (bottom_b)
		{
      		//bottom left center
			normal1 += Vector3.Cross(bottom - center, right_bottom - center);
			ammount += 1;
		}
	}
	if (bottom_b)
	{
		if (left_bottom_b)
		{
      		//bottom center right
			normal1 += Vector3.Cross(left_bottom - center, bottom - center);
			ammount += 1;
		}
	}
		normal1 = (normal1/ammount).normalized;
		normal1.y = normal1.y * -1;
		normal.normal = normal1;
      
      //tangent calculation
      var zLeft = left.y;
      // Without a left neighbor, the tangent uses the center height in place of the missing left
      // sample.
      if (!left_b)
			zLeft = center.y;
      var zRight = right.y;
      tangent = new Vector4(-space, zRight - zLeft, 0, -space);
		normal.tangent = tangent.normalized;
		return normal;
	}
 /// <summary>
 /// Mirror of the left border for the last column. Right-side samples come from the right
 /// neighbor's column 1, shifted by +size.x; without a neighbor, 4 of the 8 pairs remain.
 /// </summary>
 public virtual normal_class calc_normal_border_right(terrain_class preterrain1, float space, List<vertex_class> vertex, int y, int resolution, Vector3 size)
	{
		var normal = new normal_class();
		Vector3 center = Vector3.zero;
		Vector3 left_top = Vector3.zero;
		Vector3 top = Vector3.zero;
		Vector3 right_top = Vector3.zero;
		Vector3 left = Vector3.zero;
		Vector3 right = Vector3.zero;
		Vector3 right_bottom = Vector3.zero;
		Vector3 bottom = Vector3.zero;
		Vector3 left_bottom = Vector3.zero;
		Vector3 normal1 = Vector3.zero;
		
		var left_top_b = true;
		var top_b = true;
		var right_top_b = true;
		var right_b = true;
		var right_bottom_b = true;
		var bottom_b = true;
		var left_bottom_b = true;
	  	Vector4 tangent;
	  	var ammount = 0;
	  	       
	 	if (preterrain1.neighbor.right > -1)
		{
			right_top = vertex[preterrain1.neighbor.right].vertices[1 + (y-1)*resolution] + new Vector3(size.x, 0, 0);
			right = vertex[preterrain1.neighbor.right].vertices[1 + (y)*resolution] + new Vector3(size.x, 0, 0);
			left_bottom = vertex[preterrain1.neighbor.right].vertices[1 + (y+1)*resolution] + new Vector3(size.x, 0, 0);
		}
		else
		{
			right_top_b = false;
			right_b = false;
			left_bottom_b = false;
		}
		
		left_top = vertex[preterrain1.index].vertices[(resolution-2) + (y-1)*resolution];
		top = vertex[preterrain1.index].vertices[(resolution-1) + (y-1)*resolution];
		right_bottom = vertex[preterrain1.index].vertices[(resolution-2) + (y+1)*resolution];
		bottom = vertex[preterrain1.index].vertices[(resolution-1) + (y+1)*resolution];
		center = vertex[preterrain1.index].vertices[(resolution-1) + (y)*resolution];
		left = vertex[preterrain1.index].vertices[(resolution-2) + (y)*resolution];


		if (left_top_b)
      {
			if (top_b)
			{
		//top left center
				normal1 = Vector3.Cross(left_top - center, top - center);
				ammount += 1;
			}
		}
		
		if (top_b)
		{
			if (right_top_b)
			{
				//top center right
				normal1 += Vector3.Cross(top - center, right_top - center);
				ammount += 1;
			}
		}
		
		if (left_top_b)
		{
      		//left top left
			normal1 += Vector3.Cross(left - center, left_top - center);
			ammount += 1;
		}
		if (right_top_b)
		{
			if (right_b)
			{
      		//right center right top
				normal1 += Vector3.Cross(right_top - center, right - center);
				ammount += 1;
			}
		}
	
	if (right_bottom_b)
	{
      		//left center left bottom
		normal1 += Vector3.Cross(right_bottom - center, left - center);
		ammount += 1;
	}

	if (right_b)
	{
		if (left_bottom_b)
		{
      		//right center right bottom
			normal1 += Vector3.Cross(right - center, left_bottom - center);
			ammount += 1;
		}
	}
	
	if (right_bottom_b)
	{
		if (bottom_b)
		{
      		//bottom left center
			normal1 += Vector3.Cross(bottom - center, right_bottom - center);
			ammount += 1;
		}
	}
	if (left_bottom_b)
	{
		if (bottom_b)
		{
      		//bottom center right
			normal1 += Vector3.Cross(left_bottom - center, bottom - center);
			ammount += 1;
		}
	}
	
		normal1 = (normal1/ammount).normalized;
		normal1.y = normal1.y * -1;
		normal.normal = normal1;
      
      //tangent calculation
      var zLeft = left.y;
      var zRight = right.y;
      // Without a right neighbor, the center height stands in for the missing right sample.
      if (!right_b)
        zRight = center.y;
      tangent = new Vector4(-space, zRight - zLeft, 0, -space);
		normal.tangent = tangent.normalized;
		return normal;
	}
}
