precision mediump float;

uniform sampler2D Texture0;
uniform vec4 Parameters[5];
#define EyePosition Parameters[0].xyz
#define ReferenceAlpha Parameters[0].w
#define AmbientColor Parameters[1].xyz
#define DiffuseColor Parameters[2].xyz
#define SpecularPower Parameters[2].w
#define LightPosition Parameters[3].xyz
#define LightAttenuation Parameters[3].w
#define LightColor Parameters[4].xyz
#define LightFalloff Parameters[4].w

varying vec2 vTexCoord;
varying vec3 vPosition;
varying vec3 vNormal;

void main()
{
    vec4 color = texture2D(Texture0, vTexCoord) * vec4(DiffuseColor, 1.0);
    if (color.a < ReferenceAlpha)
    {
        discard;
    }

    vec3 normal = normalize(vNormal);
    vec3 toLight = LightPosition - vPosition;
    float attenuation = pow(clamp(1.0 - length(toLight) / LightAttenuation, 0.0, 1.0), LightFalloff);
    toLight = normalize(toLight);
    vec3 toEye = normalize(EyePosition - vPosition);
    vec3 diffuse = AmbientColor + max(dot(normal, toLight), 0.0) * attenuation * LightColor;
    float specular = pow(max(dot(normal, normalize(toLight + toEye)), 0.0), SpecularPower) * attenuation;
    color.rgb = color.rgb * diffuse + specular * LightColor;
    gl_FragColor = color;
}
